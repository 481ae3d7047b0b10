using GentlyUI;
using GentlyUI.UIElements;
using UnityEngine;

namespace UserInterface
{
   /// <summary>
   /// Gives a sliced image its own material copy whose offsets keep a tiled background pattern
   /// fixed in screen space.
   /// </summary>
   [RequireComponent(typeof(GMImageComponent))]
   public class UIShaderComponent : MonoBehaviour
   {
      [SerializeField] 
      private Material material;
      
      private GMImageComponent image;

      private float offsetX;
      private float offsetY;
      private Vector2 randomOffset;

      private UIView parentView;

      public void UpdateImage(Sprite sprite)
      {
         if(image == null)
            image = GetComponent<GMImageComponent>();
         
         Material mat = new Material(material);
         mat.enableInstancing = true;
         image.material = mat;
         UpdateMaterial();
         image.sprite = sprite;
         image.type = GMImageComponent.Type.Sliced;
      }
      
      void Awake()
      {
         image = GetComponent<GMImageComponent>();

         // Used this to avoid sharing the material between images and other things
         // Still has to be setted per image so it can have different offsets properly
         Material mat = new Material(image.material);
         mat.enableInstancing = true;
         image.material = mat;

         // Setting the random offset here so it's based on the start position of the image
         randomOffset = new Vector2(Random.Range(0, Screen.width), Random.Range(0, Screen.height));
      }

      private void OnEnable()
      {
         // Inside a view, offsets are refreshed each frame during transitions; otherwise they are
         // computed once on enable.
         parentView = GetComponentInParent<UIView>(true);
         if (parentView != null)
            return;

         UpdateMaterial();
      }

      // Redo our calculations each time a UIView is running its transition for accurate positioning
      private void LateUpdate()
      {
         if (parentView == null)
            return;

         if(!parentView.TransitionRunning)
            return;

         UpdateMaterial();
      }

      private void UpdateMaterial()
      {
         Vector2 pos = RectTransformUtility.WorldToScreenPoint(UIManager.UICamera, transform.position);

         // Subtracting the screen position cancels movement, e.g. random 300 with the image at 100
         // gives 200, at 150 gives 150.
         offsetX = randomOffset.x - pos.x;
         offsetY = randomOffset.y - pos.y;
         
         image.material.SetFloat("_XOffSet", offsetX);
         image.material.SetFloat("_YOffSet", offsetY);
      }
   }
}
