/*
 * Serializable inspector data for one wheel reward level: its percentage, quantity and list of
 * items, exposed only through read-only properties that WheelConfig looks up by level.
 */
using System.Collections.Generic;
namespace TelneDor.Services.Wheel{
    [System.Serializable]
    public class WheelCategory{
        [UnityEngine.SerializeField] private WheelLevel _level;
        [UnityEngine.SerializeField] private float _percentage;
        [UnityEngine.SerializeField] private int _quantity;
        [UnityEngine.SerializeField] private List<WheelItem> _items;
        public WheelLevel Level { get { return _level; } }
        public int Quantity { get { return _quantity; } }
        public List<WheelItem> Items { get { return _items; } }
        public float Percentage { get { return _percentage; } }
    }
}
