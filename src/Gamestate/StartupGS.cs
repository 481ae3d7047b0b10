/*
 * Acts as a pass-through game state. On entering, it uses the injected main menu service to remove
 * the fake menu and to run a blurred-background fade. In PostEnter it switches to MainMenuGS with
 * an empty context.
 */
using System;
using UnityEngine;
using System.Threading.Tasks;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Framework;
using Service.Audio;
using Service.MainMenu;
using GentlyUI;
using Framework.Services;
using Service.Feedback;

namespace Gamestate
{
    //Context is a DTO between gamestates
    public partial class StartupGS : EZ2GameState<StartupGS.Context>
    {
        [InjectService]
        private IMainMenuService mainMenuService;

        public override void PreEnter()
        {
            base.PreEnter();
        }

        public async override Task OnEnterAsync()
        {
            await base.OnEnterAsync();

            mainMenuService.RemoveFakeMenu();
            // The flags are passed as false then true; what each one controls is decided inside
            // the main menu service.
            mainMenuService.FadeBlurredBackgound(false, true);
        }
        protected override void OnTick(float unscaledDeltaTime)
        {
            base.OnTick(unscaledDeltaTime);
        }

        public override void PostEnter()
        {
            base.PostEnter();

            // The context carries no values, and the false flag goes to SwitchTo unchanged.
            gamestateService.SwitchTo<MainMenuGS>(new MainMenuGS.Context { }, false);
        }
    }
}
