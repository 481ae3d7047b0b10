/*
 * Declares a GPU instance renderer. Mesh instances are added with a mesh ID and a transform, and
 * the returned uint instance ID is then taken by every update, animation, bone, highlighting,
 * progress and removal call. PassMapDataToRenderer hands map data over, and
 * GetMeshIDtoTextureIDBuffer exposes a GraphicsBuffer.
 */
using Components;
using Framework.Services;
using Generator;
using UnityEngine;

namespace Service.Render
{
    [EZService]
    public interface IRenderService: IService
    {
        void PassMapDataToRenderer();
        void Tick(float deltaTime);
    
        GraphicsBuffer GetMeshIDtoTextureIDBuffer();
        uint AddMeshInstance(int meshID, Vector3 position, Quaternion rotation, float scale);
        /// <summary>
        /// scale defaults to 1 here, unlike AddMeshInstance, where it is required.
        /// </summary>
        void UpdateMeshInstanceTRS(uint instanceID, Vector3 position, Quaternion rotation, float scale = 1f);
        void UpdateMeshInstanceScale(uint instanceID, float scale);
        
        /// <summary>
        /// Sets the animation state directly from two samples and a lerpFactor between them, while
        /// PlayInstanceAnimation instead names an animation, with nextAnimationID defaulting to -1.
        /// </summary>
        void UpdateInstanceAnimationState(uint instanceID, ushort sampleA, ushort sampleB, float lerpFactor);
        void PlayInstanceAnimation(uint instanceID, int animationID, bool loop, int nextAnimationID = -1);
        void StopInstanceAnimation(uint instance);

        /// <summary>
        /// Requires async world position readback, so position and rotation are not actually available in realtime.
        /// </summary>
        void GetInstanceAnimationBoneData(uint instanceID, byte boneID, ref Vector3 position, ref Quaternion rotation);

        /// <summary>
        /// Transforms the provided position and rotation by the instance's animation bone data.
        /// </summary>
        void TransformByInstanceAnimationBoneData(uint instanceID, byte boneID, ref Vector3 position, ref Quaternion rotation);

        /// <summary>
        /// Takes a HighlightingColor value and an alpha alongside the enable flag.
        /// </summary>
        void SetInstanceHighlighting(uint instanceID, bool enable, HighlightingComponent.HighlightingColor color, float alpha);
        void SetInstanceBuildBuilding(uint instanceID, bool enable);
        void SetInstanceProgress(uint instanceID, float progress);

        void RemoveMeshInstance(uint instanceID);
    }
}
