/*
 * Drives a single-chapter purchase button whose product comes from the static Chapter property.
 * The value Chapter holds when Start and OnMouseUp run decides both the price shown and the item
 * bought. Start writes the store price into the fixed ButtonPrice label. Pressing shows the
 * pressed sprite and clicks; releasing restores it and, when the release is over this collider,
 * calls ShopManager.BuyItems.
 */
using UnityEngine;
using System;
using Assets.Scripts.Common;

public class PurchaseSingleItem : MonoBehaviour {
	public static ChapterId Chapter {get;set;}
        
        private SpriteRenderer spriteRenderer;
        private SoundScript _soundScript;

        void Start() {
            spriteRenderer = Utils.GetComponentChecked<SpriteRenderer>(this);
            _soundScript = SoundScript.GetInstance();

            GameObject PriceBtn = GameObject.Find("/MainScene/ButtonPurchaseChapter/ButtonPrice");
            var id = GetIdByNum(Chapter);
            if (!String.IsNullOrEmpty(id) && PriceBtn != null) {
                var Price = ShopManager.GetPrice(id);
                Utils.GetComponentChecked<GUIText>(PriceBtn).text = Price;
            }
        }

        void Update() { } 

        void OnMouseDown() {
            Utils.ChangeSprite(spriteRenderer, PurchaseItemsSpritesEnum.donate_button_e);
            _soundScript.Play("click");
        }

        void OnMouseUp() {
            Utils.ChangeSprite(spriteRenderer, PurchaseItemsSpritesEnum.donate_button);
                
            if (!Utils.CheckHitThisCollider(this)) { return; }

            string id = GetIdByNum(Chapter);
            if (!String.IsNullOrEmpty(id)) {
                ShopManager.BuyItems(id);
            }
        }

        /// <summary>
        /// Maps chapters to the same ids as ShopManager's GetItemNameByChapterId; any other chapter
        /// gives an empty id, which skips both the price and the purchase.
        /// </summary>
        string GetIdByNum(ChapterId cid) {
            switch (cid) {
                case ChapterId.Classic: return "item_2";
                case ChapterId.Advance: return "item_3";
                case ChapterId.Royal: return "item_4";
                case ChapterId.Final: return "item_5";
                case ChapterId.Extra: return "item_6";
                default: return String.Empty;
            }
        }
    }
