/*
 * Shows the active global notifications in a recycling scroll view. A subscription to the
 * service's active-notification data calls StartUpdateUI. UpdateUI copies the dictionary keys into
 * activeNotifications and passes the new count to the scroll view. The scroll view then calls
 * OnUpdateItem for each row it shows, with an index into that list. The row prefab is loaded on
 * first use and cached.
 */
using System;
using System.Collections.Generic;
using Framework.Services;
using GentlyUI.ModularUI;
using GentlyUI.UIElements;
using Service.GlobalNotifications;
using Service.IngameUI;
using UnityEngine;

namespace UserInterface
{
    public class UIDef_GlobalInfo_Notifications : UIDefinitionEZ2
    {
        [InjectService] protected IGlobalNotificationService globalNotificationService;

        private UIGlobalNotificationOutput prefab;

        private List<int> activeNotifications;
        private GMPooledScrollView scrollView;

        public UIDef_GlobalInfo_Notifications(UIDefinitionContainer container, object data = null) : base(container, data) { }

        /// <summary>
        /// The prefab is loaded once and reused while the cached reference stays non-null.
        /// </summary>
        private UIGlobalNotificationOutput Prefab
        {
            get
            {
                if (prefab == null)
                {
                    prefab = UIPrefabLoader.LoadUIElement("notificationOutput_global").GetComponent<UIGlobalNotificationOutput>();
                }
                return prefab;
            }
        }

        public override void PreCreateUI(object data = null)
        {
            base.PreCreateUI(data);
            // Pooled list of notification IDs, released in OnDispose.
            activeNotifications = UnityEngine.Pool.CollectionPool<List<int>, int>.Get();
        }

        public override void CreateUI(object data = null)
        {
            base.CreateUI(data);

            AddLocalizedHeader(-1411985107);

            // The item count starts at 0, so no rows appear until the first UpdateUI sets it.
            scrollView = AddPooledScrollView<UINotificationOutput>(Prefab, 0, OnUpdateItem);

            globalNotificationService.GetActiveNotifications().SubscribeTo(this, (_changed) =>
            {
                StartUpdateUI();
            });
        }

        private void OnUpdateItem(UnityEngine.EventSystems.UIBehaviour item, int dataIndex)
        {
            UIGlobalNotificationOutput notification = (UIGlobalNotificationOutput)item;

            // dataIndex indexes activeNotifications, so it is only valid below the count last
            // passed to UpdateItemCount.
            int notificationID = activeNotifications[dataIndex];
            notification.Setup<EZ2EnumPool.GlobalNotification>(notificationID);
            notification.SetZones(globalNotificationService.GetZonesForNotification(notificationID));
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();

            // The list is cleared and refilled with the keys only, in the dictionary's enumeration
            // order; the values are not read.
            activeNotifications.Clear();
            var positiveDict = globalNotificationService.GetActiveNotifications().Value;
            foreach (var kvp in positiveDict)
            {
                activeNotifications.Add(kvp.Key);
            }

            // Called only after the list is refilled, so every index the scroll view requests
            // exists.
            scrollView.UpdateItemCount(activeNotifications.Count);
        }

        public override void OnDispose()
        {
            base.OnDispose();
            scrollView = null;
            // Cleared before release so the pool gets an empty list back.
            activeNotifications.Clear();
            UnityEngine.Pool.CollectionPool<List<int>, int>.Release(activeNotifications);
            activeNotifications = null;
        }
    }
}
