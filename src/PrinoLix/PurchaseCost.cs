using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

namespace PrinoLix
{
    /// <summary>
    /// Serializable so that a cost can be set per button in the inspector and saved with the scene
    /// or asset.
    /// </summary>
    [System.Serializable]
    public struct PurchaseCost
    {
        // The prefix in the log strings
        private const string LOG_TAG = "[PurchaseCost] ";

        #region nested types

        /// <summary> The type of cost we have attached to this button: </summary>
        public enum EType
        {
            NULL,
            SOFT_CURRENCY,
            HARD_CURRENCY,
            REAL_CURRENCY,
            REWARD_VIDEO_AD
        }
        #endregion

        /// <summary>
        /// Default cost that means no price. A new default struct is the same, since NULL is the
        /// enum's zero value.
        /// </summary>
        public static readonly PurchaseCost NULL = new PurchaseCost(){ _type = EType.NULL };

        /// <summary> The type of cost we have attached to this button: </summary>
        [SerializeField]
        private EType _type;
        public EType _pType
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary> The amount of hard/soft currency we need to unlock this item </summary>
        [SerializeField]
        private int _hardSoftCurrencyAmount;
        public int _pHardSoftCurrencyAmount
        {
            get { return _hardSoftCurrencyAmount; }
            set { _hardSoftCurrencyAmount = value; }
        }

        /// <summary> What is the ident we have to use in order to process the real currency purchase for this button? </summary>
        [SerializeField]
        private string _realCurrencyPurchaseId;
        public string _pRealCurrencyPurchaseId
        {
            get { return _realCurrencyPurchaseId; }
            set { _realCurrencyPurchaseId = value; }
        }

        /// <summary> What is the ident we use when showing and applying the reward-video ad? </summary>
        [SerializeField] private string _rewardAdPlacementId;
        public string _pRewardAdPlacementId
        {
            get { return _rewardAdPlacementId; }
            set { _rewardAdPlacementId = value; }
        }

        #region Purchase Button Helper Functions

        /// <summary>
        /// Configures the purchase button UI in order to match the sprites and the
        /// </summary>
        /// <param name="buttonImages"></param>
        /// <param name="buttonSprites"></param>
        /// <param name="costText"></param>
        /// <param name="cost"></param>
        /// <param name="rvAdText">The text that we should display when we're displaying the reward-video ad text</param>
        public static void SetupPurchaseButtonHelper(
            IList<Image> buttonImages,
            IDictionary<EType, Sprite[]> buttonSprites,
            TMP_Text costText,
            PurchaseCost cost,
            [Optional] string rvAdText
        )
        {
            // Setup the sprites on our buttons
            foreach (Image buttonImage in buttonImages)
            {
                Sprite[] spriteArray;
                // A type with no entry leaves spriteArray null. The image then keeps its current
                // sprite and the button gets an empty SpriteState.
                buttonSprites.TryGetValue(cost._pType, out spriteArray);
                if (spriteArray != null)
                    buttonImage.sprite = spriteArray[0];
                // Every image in buttonImages must carry a Button, or the next line throws.
                Button purchaseButton = buttonImage.GetComponent<Button>();
                // Each sprite array needs at least three entries: [0] normal, [1] highlighted and
                // pressed, [2] disabled.
                purchaseButton.spriteState = new SpriteState()
                {
                    disabledSprite = (spriteArray == null) ? null : spriteArray[2],
                    highlightedSprite = (spriteArray == null) ? null : spriteArray[1],
                    pressedSprite = (spriteArray == null) ? null : spriteArray[1],
                };
            }

            // Setup the text on our button
            if (costText != null)
            {
                // The NULL type has no case, so the text keeps whatever it showed before.
                switch (cost._pType)
                {
                    case PurchaseCost.EType.SOFT_CURRENCY:
                    case PurchaseCost.EType.HARD_CURRENCY:
                        costText.text = cost._pHardSoftCurrencyAmount.ToString();
                        break;
                        
                    case PurchaseCost.EType.REAL_CURRENCY:
                        // Real-money buttons show no amount here, so clear any number left from an
                        // earlier setup.
                        costText.text = "";
                        break;

                    case PurchaseCost.EType.REWARD_VIDEO_AD:
                        // rvAdText is optional and may be null when it is not passed.
                        costText.text = rvAdText;
                        break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Example: a soft-currency cost of 100 with no ids gives "{SOFT_CURRENCY,100,,}", because
        /// null strings append nothing.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append('{');
            builder.Append(_pType.ToString());
            builder.Append(',');
            builder.Append(_pHardSoftCurrencyAmount);
            builder.Append(',');
            builder.Append(_pRealCurrencyPurchaseId);
            builder.Append(',');
            builder.Append(_pRewardAdPlacementId);
            builder.Append('}');
            return builder.ToString();
        }
    }
}
