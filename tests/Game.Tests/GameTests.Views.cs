using System.Linq;
using GentlyUI.UIElements;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UserInterface;
using Xunit;

namespace Game.Tests {
   // The jobs of the views: the news in detail, the seed field, the options opened again.
   public partial class GameTests {
      // the text shown by the object at the path below the view
      static string Shown( Component view, string path ) => view.transform.Find( path ).GetComponent<TMP_Text>().GetParsedText();

      // the one active object of the type (an open view)
      static T Open<T>() where T : Component => Object.FindObjectsOfType<T>().Single( v => v.gameObject.activeInHierarchy );

      [Fact, Job( 8 )]
      public void NewsPanelOpensTheNewsItemInDetail() => game.Run( () => {
         BackToMain();
         game.Click( "Panel" );
         game.Until( () => game.IsOpen( "NewsExtended" ), "the news in detail" );
         Service.News.Models.GenericNews news = UIView_MainMenu_News.GetCurrentNews();
         UIView_MainMenu_NewsExtended view = Open<UIView_MainMenu_NewsExtended>();
         Assert.Equal( news.headline, Shown( view, "Label" ) );
         Assert.Equal( news.content, Shown( view, "Text" ) );
         game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 9 )]
      public void SeedFieldTakesDigitsOnly() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#1" );
         game.Until( () => game.IsOpen( "SessionWizard" ), "the session wizard" );
         game.Click( "SurvivalMode" );
         game.Until( () => game.IsOpen( "SessionMenu" ), "the session menu" );
         game.Click( "mm_button_labelIcon2#1" );
         game.Frames( 30 );
         game.Click( "Field#1" );
         game.Type( "abc" );
         game.Key( Key.Enter, '\n' );
         TMP_InputField field = Open<UISessionInput>().GetComponentInChildren<TMP_InputField>();
         Assert.Matches( "^[0-9]+$", field.text );
         game.Click( "Field#1" );
         game.Type( "12ab34" );
         game.Key( Key.Enter, '\n' );
         Assert.Equal( "1234", field.text );
         game.Until( () => !UIMapPreview.IsPreviewGenerating, "the map preview" );
         game.Click( "Close" );
         game.Until( () => !game.IsOpen( "SessionMenu" ), "the session menu to close" );
         if( game.IsOpen( "SessionWizard" ) ) game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );

      [Fact, Job( 10 )]
      public void OptionsOpenedAgainShowTheKeysAndTheCloseLabel() => game.Run( () => {
         BackToMain();
         game.Click( "mm_floatingButton_main#3" );
         game.Until( () => game.IsOpen( "Options" ), "the options" );
         game.Click( "Close" );
         BackToMain();
         game.Click( "mm_floatingButton_main#3" );
         game.Until( () => game.IsOpen( "Options" ), "the options" );
         // the controls tab
         game.Click( "mm_toggle_label#4" );
         game.Frames( 2 );
         UIControlMappingItem[] items = Object.FindObjectsOfType<UIControlMappingItem>().Where( i => i.gameObject.activeInHierarchy ).ToArray();
         Assert.NotEmpty( items );
         Assert.All( items, i => Assert.NotEmpty( i.mainBindingButton.LabelOutput.GetParsedText() ) );
         UIButton close = Object.FindObjectsOfType<UIButton>().Single( b => b.name == "Close" && b.gameObject.activeInHierarchy );
         Assert.NotEmpty( close.LabelOutput.GetParsedText() );
         game.Click( "Close" );
         BackToMain();
         NoErrors( errorsBefore );
      } );
   }
}
