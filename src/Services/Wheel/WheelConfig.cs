/*
 * Serializable wheel settings: extra-spin quantity and cost, a near-win percentage, the number of
 * wheel faces, the hours between spin bonuses and a list of reward categories. The three public
 * lookups each find a category by level through GetWheelCategory and return its items, percentage
 * or quantity. They fall back to null or zero when no category has that level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TelneDor.Services.Wheel{
    [System.Serializable]
    public class WheelConfig{
        [UnityEngine.SerializeField]
        private int _extraSpinQuantity = 3;

        [UnityEngine.SerializeField]
        private int _extraSpinCost = 3;
    
        [UnityEngine.SerializeField] private float _nearWinPercent = 40.0f;
        [SerializeField]
        [Tooltip("大转盘的面数")]
        private int _wheelItemCount =8;
        [SerializeField]
        [Tooltip("每隔一定时间给予一次大转盘奖励")]
        private int _hoursForSpinBonus = 24;
        [SerializeField]
        private List<WheelCategory> _categorys;

        public int ExtraSpinQuantity{
            get{
                return _extraSpinQuantity;
            }
        }

        public int ExtraSpinCost{
            get{
                return _extraSpinCost;
            }
        }

        public float NearWinPercent{
            get{
                return _nearWinPercent;
            }
        }

        public int WheelItemCount
        {
            get
            {
                return _wheelItemCount;
            }
        }

        public int HoursForSpinBonus
        {
            get
            {
                return _hoursForSpinBonus;
            }
        }
        /// <summary>
        /// Returns the category's own list, not a copy, so changes made by callers alter the
        /// configuration.
        /// </summary>
        public List<WheelItem> GetWeelData(WheelLevel rewardLevel)
        {
            var category = GetWheelCategory(rewardLevel);
            if (category != null)
            {
                return category.Items;
            }
            return null;
        }

        public float GetWheelPercentage(WheelLevel rewardLevel)
        {
            var category = GetWheelCategory(rewardLevel);
            if (category != null)
            {
                return category.Percentage;
            }
            // Zero stands for a missing level, so it can't be told apart from a 0 percent
            // category.
            return 0;
        }

        public int GetWheelQuantities(WheelLevel rewardLevel)
        {
            var category = GetWheelCategory(rewardLevel);
            if (category != null)
            {
                return category.Quantity;
            }
            return 0;
        }

        /// <summary>
        /// FirstOrDefault picks the first category with a matching level, so a duplicate level
        /// later in the list is never reached; a missing level is logged and gives null.
        /// </summary>
        protected WheelCategory GetWheelCategory(WheelLevel rewardLevel)
        {
            var category = _categorys.FirstOrDefault(p => p.Level == rewardLevel);
            if (category == null)
            {
                Debug.Log("Wheel没有配置WheelLevel为:"+rewardLevel);
                return null;
            }
            return category;
        }
    }
}
