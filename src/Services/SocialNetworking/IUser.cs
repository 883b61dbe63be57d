/*
 * Read-only social user profile: id, name, email, picture texture, and a nullable score.
 */
using UnityEngine;

namespace TelneDor.Services.SocialNetworking
{
    public interface IUser
    {
        string Id { get; }

        string Name { get; }

        string Email { get; }

        Texture2D Picture { get; }

        int? Score { get; }
    }
}
