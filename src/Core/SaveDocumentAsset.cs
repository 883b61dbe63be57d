using UnityEngine;

namespace TelneDor.Core
{

    /// <summary>
    /// Note: We can't use this for config
    /// First there is no way trigger event when data changed
    /// Second we can't use it to load differrent data in different sence
    /// </summary>
    public class SaveDocumentAsset : ScriptableObject
    {
        [HideInInspector]
        public byte[] _data;

        public SaveDocument Document
        {
            get
            {
                // Each get parses _data anew. Edits to the returned document are lost unless
                // assigned back through the setter.
                return SaveDocument.FormRawBytes(_data);
            }
            set
            {
                // Assigning null throws NullReferenceException.
                _data = value.ToRawBytes();
            }
        }
    }
}
