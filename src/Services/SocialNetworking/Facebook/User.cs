/*
 * Facebook user record implementing IUser; the id is fixed at construction, while name, email,
 * picture and the nullable score are set later by callers.
 */
using UnityEngine;

namespace TelneDor.Services.SocialNetworking.Facebook
{
    public class User : IUser
    {
        public string Id { get; private set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public Texture2D Picture { get; set; }

        public int? Score { get; set; }

        public User(string userId)
        {
            Id = userId;
        }
    }
}
