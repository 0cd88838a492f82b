/*
 * Defines the serialized shape of a store listing and the menu that lays it out as rows of
 * shelves. StoreMenu subscribes to StoreModule.updateCallback on Start and rebuilds its shelves
 * from each listing passed there. With updateOnStart set, a cached listing whose next_update is
 * still ahead is shown at once and a refresh loop starts; otherwise a listing request is sent.
 * PopulateStores hands the listing to each StoreManager, spawns a spacer and enough shelves for
 * each store, and sizes the scroll content to fit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using GA;
using GA.Modules.Store;

namespace GA
{
    [System.Serializable]
    public class StoreGroupModel
    {
        public string type;
        /// <summary>
        /// Compared against DateTime.UtcNow.ToFileTimeUtc, so this is a Windows file time:
        /// 100-nanosecond intervals since 1601 UTC.
        /// </summary>
        public long next_update;
        public List<StoreItemModel> items;
    }

    [System.Serializable]
    public class StoreItemModel
    {
        public string id;
        public string category;
        public string currency_type;
        public float cost;
        public string item_type;
        public string image;
        public float value;
        public string label;
        public string promo_label;
        public string description;
        public string use_action;
        public string other;
        public int shine;
        public GameObject spawnPoint;
    }
}

namespace GA
{
    public class StoreMenu : MonoBase
    {
        public string storeType;
        public GAGSLogEventRequest gsCallStoreListingEvent;
        public bool updateOnStart = false;

        // Behaviors specific to this store
        public StoreManager[] stores;
        public float gemCategoryPosition;

        public ScrollRect scroll;
        public RectTransform shelfPrefab;
        public RectTransform shelfSpacerPrefab;
        public RectTransform shelfContainer;
        /// <summary>
        /// Items per shelf row. A store's shelf count is its ItemCount divided by this, rounded up.
        /// </summary>
        public int itemsPerShelf = 3;
        /// <summary>
        /// These heights are only summed to size the scroll content; they are not read from the
        /// prefabs.
        /// </summary>
        public int shelfHeightForCalcTotal = 540;
        public int spacerHeightForCalcTotal = 140;
        /// <summary>
        /// Every spacer and shelf spawned for the current listing, kept so the next PopulateStores
        /// can destroy them.
        /// </summary>
        List<RectTransform> spawnedShelves = new List<RectTransform>();

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            StoreModule.updateCallback += StoreUpdate;

            if (updateOnStart)
            {
                StoreGroupModel model = StoreModule.GetStoreData();

                if (model != null && !UpdateTimeHasOccured(model))
                {
                    // cached store data version
                    PopulateStores(model);
                    StartCoroutine(NextUpdate());
                }
                else
                {
                    // update data once.
                    GameSparksGetStoreListing();
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StoreModule.updateCallback -= StoreUpdate;
        }

        bool UpdateTimeHasOccured(StoreGroupModel storeGroup)
        {
            // True once next_update lies in the past, which means the cached listing is stale.
            return (storeGroup.next_update < DateTime.UtcNow.ToFileTimeUtc());
        }

        IEnumerator NextUpdate()
        {
            // update on the next change of time.
            StoreGroupModel storeGroup = StoreModule.GetStoreData();

            // Each pass waits one frame and then one second, requests a fresh listing and starts
            // another copy of this coroutine, so requests repeat about once a second while the
            // coroutine keeps running.
            yield return null;

            long waitTime = storeGroup.next_update - DateTime.UtcNow.ToFileTimeUtc();

            if (waitTime < 0)
            {
                waitTime = 0;
            }

            yield return new WaitForSeconds(1);            

            GameSparksGetStoreListing();

            StartCoroutine(NextUpdate());
        }

        void StoreUpdate( StoreGroupModel storeGroup )
        {
            PopulateStores( storeGroup );
        }

        public void GameSparksGetStoreListing()
        {
            // Tells GameSparks to get the store data for this user.
            gsCallStoreListingEvent.Send(UpdateStoreData);
        }

        void UpdateStoreData(GameSparks.Api.Responses.LogEventResponse response)
        {
            // The response content is not read here; the only call made is
            // MetaCloud.UpdateChestTier.
            MetaCloud.UpdateChestTier(null);
        }

        public void SetPositionToCategory(string category)
        {
            // Scrolls to the fixed gemCategoryPosition, whatever category is passed in.
            scroll.verticalNormalizedPosition = gemCategoryPosition;
        }

		public void PopulateStores(StoreGroupModel store)
		{
            int height = 0;
            // The shelves and spacers of an earlier listing are removed first.
            foreach (RectTransform spawned in spawnedShelves)
            {
                Destroy(spawned.gameObject);
            }
            spawnedShelves.Clear();
            // Distribute the store item data among the store items set in the inspector
            for (int h = 0; h < stores.Length; h++)
            {
                stores[h].Init(store);
            }


            // Stores are laid out from last to first, each preceded by a spacer, and one more
            // spacer closes the list. For example, a store with 7 items at 3 per shelf needs
            // CeilToInt(7/3.0) = 3 shelves and adds 140 + 3 * 540 = 1760 to the height at the
            // default sizes.
            for (int i = stores.Length - 1; i >= 0; i--)
            {
                SpawnSpacer();

                int numberOfShelves = Mathf.CeilToInt( (float)stores[i].ItemCount / itemsPerShelf );

                for ( int row = 0; row < numberOfShelves; row++ )
                {
                    SpawnShelf();
                }

                height += spacerHeightForCalcTotal + (numberOfShelves * shelfHeightForCalcTotal);
            }


            SpawnSpacer();
            height += spacerHeightForCalcTotal;

            shelfPrefab.gameObject.SetActive(false);
            shelfSpacerPrefab.gameObject.SetActive(false);

            // The content keeps its current width and takes the summed total as its height.
            Vector3 size = shelfContainer.sizeDelta;
            size.x = scroll.content.sizeDelta.x;
            size.y = height;
            scroll.content.sizeDelta = size;
		}

        void SpawnSpacer()
        {
            RectTransform spacer = Instantiate(shelfSpacerPrefab);
            spacer.SetParent(shelfContainer);
            spawnedShelves.Add(spacer);
            // The prefabs are hidden once a listing is shown, so each copy is shown here.
            spacer.gameObject.SetActive(true);
            spacer.localScale = Vector3.one;
        }

        void SpawnShelf()
        {
            RectTransform shelf = Instantiate(shelfPrefab);
            shelf.SetParent(shelfContainer);
            spawnedShelves.Add(shelf);
            shelf.gameObject.SetActive(true);
            shelf.localScale = Vector3.one;
        }
	}
}
