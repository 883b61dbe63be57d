/*
 * Accepts Action delegates through a single Enqueue method; implementations decide when they run.
 */
using System;
using UnityEngine;

namespace TelneDor.Network.HttpClient.Core
{
    public interface IDispatcher
    {
        void Enqueue(Action action);
    }
}
