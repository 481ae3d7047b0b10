/*
 * Builds a rendering test scene. On entry it reads a settler mesh's attachment bone and places
 * three rock formations and an axe in a row along x through the render service. Each tick it
 * advances only the UI and render services. Asset names become IDs through Assets.StringToID
 * before every lookup.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Framework;
using Service.MainMenu;
using Service.UI;
using Service.Feedback;
using GentlyUI;
using Service;
using Service.Input;
using Service.Audio;
using Task = System.Threading.Tasks.Task;
using Service.Terrain;
using Service.Asset;
using OdinSerializer;
using Framework.Services;
using Components;
using SharedData;
using Leopotam.EcsLite;
using static Gamestate.Test_RendererGS;
using UnityEngine.InputSystem;
using Newtonsoft.Json.Linq;

namespace Gamestate
{
    //Context is a DTO between gamestates
    public partial class Test_RendererGS : EZ2GameState<Test_RendererGS.Context>
    {
        [InjectService]
        private IAssetService assetService;

        public async override Task OnEnterAsync()
        {
            await base.OnEnterAsync();
            Framework.Logger.Log("Entering " + this);

            CreateTest();


            await Task.Yield();
        }

        Service.Terrain.GPUBuilder gpuBuilder = new Service.Terrain.GPUBuilder();
        Vector3 meshPosition = new Vector3(0f, 0, 0);

        uint instanceID; uint attachementID;
        float meshRotation;
        byte boneSlot;
        GameObject[] boneDebug;
        private void CreateTest()
        {
            // boneSlot takes the attachment bone of this mesh's animation data, so GetMesh must
            // return a mesh whose animationData is set.
            int assetID = Assets.StringToID.ToID("settler_adult_male01");
            boneSlot = assetService.GetMesh(assetID).animationData.attachmentBoneID;

            // Offsets of 3, 6 and 9 from meshPosition at the origin put the rocks at (3,0,0),
            // (6,0,0) and (9,0,0). Each rock passes 0.1f as its last argument, while the axe
            // passes 1.
            renderService.AddMeshInstance(Assets.StringToID.ToID("envFluff_intermediateAreaRockFormation01"), meshPosition + new Vector3(3, 0, 0), Quaternion.identity, 0.1f);
            renderService.AddMeshInstance(Assets.StringToID.ToID("envFluff_intermediateAreaRockFormation02"), meshPosition + new Vector3(6, 0, 0), Quaternion.identity, 0.1f);
            renderService.AddMeshInstance(Assets.StringToID.ToID("envFluff_intermediateAreaRockFormation03"), meshPosition + new Vector3(9, 0, 0), Quaternion.identity, 0.1f);

            renderService.AddMeshInstance(Assets.StringToID.ToID("tool_axe"), meshPosition + new Vector3(12, 0, 0), Quaternion.identity, 1);
        }

        /// <summary>
        /// base.OnTick is not called here, so only these two services are ticked.
        /// </summary>
        protected override void OnTick(float deltaTime)
        {
            uiService.Tick(deltaTime);
            renderService.Tick(deltaTime);
        }
        public override void PreEnter()
        {
            base.PreEnter();
        }
        public override void PostEnter()
        {
            base.PostEnter();
        }
        public override void PostExit()
        {
            base.PostExit();
        }

        /// <summary>
        /// Yields once and returns; base.OnExitAsync is not awaited.
        /// </summary>
        public async override Task OnExitAsync()
        {
            await Task.Yield();
        }
    }
}
