/*
 * Serializable description of one wheel reward: its quantity, type, item id and level, set either
 * in the inspector or through the two constructors.
 */
using TelneDor.Attribute;
using UnityEngine;

namespace TelneDor.Services.Wheel{
    [System.Serializable]
    public class WheelItem{
        [SerializeField]
        private int _quantity;
        /// <summary>
        /// Lacks SerializeField, so Unity does not save the level; items loaded from inspector data
        /// keep the default level, and only the constructors set it.
        /// </summary>
        private WheelLevel _level;

        [SerializeField]
        private WheelType _itemType;

        [SerializeField]
        [ItemDataPicker]
        protected string _itemId;

        public int Quantity{
            get{
                return _quantity;
            }
        }

        public WheelLevel WheelLevel{
            get{
                return _level;
            }
        }

        public WheelType  WheelType
        {
            get
            {
                return _itemType;
            }
        }

        public string ItemId{
            get{
                return _itemId;
            }
        }

        /// <summary>
        /// Leaves the item id null, so ItemId then returns null.
        /// </summary>
        public WheelItem(WheelType itemType,WheelLevel level, int quantity){
            this._itemType = itemType;
            this._level = level;
            this._quantity = quantity;
        }

        public WheelItem(WheelLevel level, int quantity,string itemId, WheelType itemType = WheelType.Other)
        {
            _itemType = itemType;
            _level = level;
            _quantity = quantity;
            _itemId = itemId;
        }
    }
}
