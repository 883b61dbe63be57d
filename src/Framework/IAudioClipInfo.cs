/*
 * Pairs an AudioClip with a float volume, both exposed read-only.
 */
using UnityEngine;

namespace Framework
{
    public interface IAudioClipInfo
    {
        float Volume { get; }

        AudioClip Clip { get; }
    }
}
