/*
 * Defines an empty serializable Unity property attribute with no members of its own.
 */
using UnityEngine;

namespace TelneDor.Attribute
{
    [System.Serializable]
    public class ItemDataPickerAttribute : PropertyAttribute
    {
        
    }

   
}
