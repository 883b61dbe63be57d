/*
 * Declares shared core contracts: an enum tagging the kinds of saved values, binary write and read
 * against a KeyStore, save and load through a SaveDocument, and object creation and destruction
 * routed through a manager.
 */
using System;
using UnityEngine;

namespace TelneDor.Core
{
    public enum SaveValueType
    {
        /// <summary>
        /// Invalid is listed first, so a default SaveValueType equals Invalid.
        /// </summary>
        Invalid,
        Object,
        Array,

        String,
        Number,
        Bool,
    }

    public interface IBinarizable
    {
        void WriteBinary(System.IO.BinaryWriter writer, KeyStore keyStore);
        void ReadBinary(System.IO.BinaryReader reader, KeyStore keyStore);
    }

    public interface ISaveable
    {
        SaveValue Save(SaveDocument document);

        void Load(SaveValue saveValue, SaveDocument document);
    }

    public interface IUnityObjectManager
    {
        UnityEngine.Object Instantiate(UnityEngine.Object original);
        UnityEngine.Object Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation);

        void Destory(UnityEngine.Object obj, float t = 0.0F);
        void DestoryImmediate(UnityEngine.Object obj, bool allowDestoryingAssets = false);
    }
    
}
