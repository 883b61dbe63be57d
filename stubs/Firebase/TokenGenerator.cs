// Stand-in of the Firebase token generator: a token of the data signed with the secret, handed on to the JWT package.
using System.Collections.Generic;
using JWT.Algorithms;
using JWT.Builder;

namespace Firebase
{
    public class TokenGenerator
    {
        readonly string _secret;

        public TokenGenerator(string secret)
        {
            _secret = secret;
        }

        public string CreateToken(Dictionary<string, object> data)
        {
            return JwtBuilder.Create().WithAlgorithm(new HMACSHA256Algorithm()).WithSecret(_secret).AddClaims(data).Encode();
        }
    }
}
