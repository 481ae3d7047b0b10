/*
 * Notification entry that counts its zones and lets the player cycle through them with next and
 * previous buttons, moving the gameplay camera dolly to each one. SetZones supplies the ID list
 * and the count. Setup decides whether the IDs are packed ECS entities or zone IDs. Tick shows the
 * cycle buttons only while the pointer is over this element.
 */
using System.Collections.Generic;
using Service.GameplayCamera;
using Service.Zone;

namespace UserInterface {
    public class UIGlobalNotificationOutput : UINotificationOutput {
        [Framework.Services.InjectService]
        private IGameplayCameraService gameplayCameraService;
        [Framework.Services.InjectService]
        private IZoneService           zoneService;

        [UnityEngine.SerializeField]
        private UITextComponent countOutput;
        [UnityEngine.SerializeField]
        private UIButton        selectNext;
        [UnityEngine.SerializeField]
        private UIButton        selectPrevious;

        private int currentIndex;
        private bool zoneIDsAreEntities;
        
        List<int> zoneIDs = new List<int>();

        protected override void OnInitialize() {
            base.OnInitialize();
            Framework.Core.GetInstance().InjectServicesFor(this);

            selectNext.SetClickCallback(() => { Switch(1); });
            selectPrevious.SetClickCallback(() => { Switch(-1);});
            
        }

        public override void Setup<NotificationType>(int notificationType)
        {
            base.Setup<NotificationType>(notificationType);
            
            // Type 7 makes Switch read the IDs as packed entities instead of zone IDs.
            zoneIDsAreEntities = notificationType == 7;
        }
        
        private void Switch(int direction) {
            currentIndex = UIHelpers.Modulo(currentIndex + direction, zoneIDs.Count);
            var zoneID = zoneIDs[currentIndex];
            
            if(zoneIDsAreEntities) {
                // The world is found from the packed ID. Only EZEcsWorld and EZInterWorld are
                // handled; any other world leaves the camera where it is.
                var world = Leopotam.EcsLite.EcsWorld.GetPackedWorld(zoneID);

                
                if(world is Components.EZEcsWorld world1) {
                    gameplayCameraService.SetCameraDollyPosition(world1.GetTransformComponent(zoneID)._position);
                }
                else if(world is Components.EZInterWorld world2) {
                    gameplayCameraService.SetCameraDollyPosition(world2.GetTransformComponent(zoneID)._position);
                }

            }
            else {
                var target = zoneService.GetZoneMetaData(zoneID).TowncenterPosition;
                gameplayCameraService.SetCameraDollyPosition(target);
            }
        }

        public void SetZones(List<int> zoneIDs) {
            // The list reference is kept as given, so later changes the caller makes to it affect
            // cycling. The count label shows only the count at this call.
            this.zoneIDs = zoneIDs;
            
            var count = zoneIDs.Count;
            countOutput.SetText(count.ToString());
        }

        public override void Tick(float unscaledDeltaTime)
        {
            base.Tick(unscaledDeltaTime);

            // This is tested each tick against the current pointer position in UI camera space, so
            // the buttons appear and disappear as the pointer enters and leaves.
            var overlapping = UnityEngine.RectTransformUtility.RectangleContainsScreenPoint(RectTransform, GentlyUI.UIManager.Instance.GetCurrentPointerEventData().position, GentlyUI.UIManager.UICamera);
            
            selectNext.gameObject.SetActive(overlapping);
            selectPrevious.gameObject.SetActive(overlapping);
        }
    }
}
