/*
 * Keeps per-instance skeletal animation playback on the CPU and mirrors it into three structured
 * GPU buffers: packed per-mesh metadata, a shared pool of compressed sample matrices, and
 * per-instance blend state. Meshes register their clips through CreateAnimationID, which appends
 * their matrices to the pool and returns a metadata index. Instances are registered with
 * AddInstance before PlayAnimation or UpdateAnimationState touch their slot. Tick advances every
 * playing clip, resolves clip ends through two deferred queues, then uploads whatever changed, so
 * the buffer getters reflect the state after the last Tick.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;

namespace Service.Render.Indirect
{
    internal sealed class Animation : System.IDisposable
    {
        /// <summary>
        /// Sample steps per second: each Tick adds deltaTime * 12 to the blend factor, so at 12
        /// samples per second a clip advances one sample every 1/12 s.
        /// </summary>
        private const int fps = 12;

        /// <summary>
        /// The GPU buffer is created lazily in Tick; the CPU array may be larger than the used
        /// part, which currentAnimationSampleDataCount tracks.
        /// </summary>
        private GraphicsBuffer animationSampleDataBuffer;
        private Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.CompressedGPUMatrix[] animationSampleDataBufferData;
        private int currentAnimationSampleDataCount = 0;

        /// <summary>
        /// Same scheme as the sample data: array capacity grows in steps, and only
        /// currentAnimationMetaDataCount entries hold real data.
        /// </summary>
        private GraphicsBuffer animationMetaDataBuffer;
        private AnimationMetaData[] animationMetaDataBufferData;
        private int currentAnimationMetaDataCount = 0;

        /// <summary>
        /// Set by CreateAnimationID and cleared by Tick once both static buffers have been
        /// uploaded.
        /// </summary>
        private bool staticAnimationDataDirty = false;

        /// <summary>
        /// Indexed directly by instance ID, so slots exist for every ID below the array length,
        /// whether or not AddInstance was called for them.
        /// </summary>
        private GraphicsBuffer animationStateBuffer;
        private AnimationState[] animationStateBufferData;
        private bool animationStateBufferIsDirty = false;

        /// <summary>
        /// Clip-end actions found while Tick enumerates currentPlayingAnimations are collected here
        /// and applied after the loop, so the dictionary is not changed during enumeration.
        /// </summary>
        private Queue<NonLoopingPlayNextAsLooping> _nonLoopingPlayNextAsLooping = new Queue<NonLoopingPlayNextAsLooping>();
        private Queue<uint> _nonLoopingStop = new Queue<uint>();

        /// <summary>
        /// One entry per playing instance; instances without an entry keep their last state but are
        /// no longer advanced by Tick.
        /// </summary>
        private Dictionary<uint, PlayAnimationData> currentPlayingAnimations = new Dictionary<uint, PlayAnimationData>();

        public Animation()
        {
            // Starts with 255 state slots; the metadata and sample arrays start empty, so their
            // GPU buffers stay null until the first clip data is added and a Tick runs.
            animationStateBufferData = new AnimationState[255];
            animationStateBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, animationStateBufferData.Length, AnimationState.Size());

            animationMetaDataBufferData = new AnimationMetaData[0];

           animationSampleDataBufferData = new Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.CompressedGPUMatrix[0];
        }

        public void AddInstance(uint instanceID)
        {
            // Grows by at least 255 slots, or up to the ID itself: length 255 and ID 600 give
            // Max(510, 601) = 601.
            if (instanceID >= animationStateBufferData.Length)
            {
                System.Array.Resize(ref animationStateBufferData, System.Math.Max(animationStateBufferData.Length + 255, (int) instanceID + 1));
                animationStateBufferIsDirty = true;
            }

            // A fresh instance blends pool samples 0 and 1 with factor 0.
            animationStateBufferData[instanceID] = new AnimationState(0, 1, 0.0f);
            animationStateBufferIsDirty = true;
        }

        /// <summary>
        /// The ID must already have a slot; if the instance is playing, the next Tick continues
        /// stepping from these samples.
        /// </summary>
        public void UpdateAnimationState(uint instanceID, ushort sampleA, ushort sampleB, float lerpFactor)
        {
            animationStateBufferData[instanceID] = new AnimationState(sampleA, sampleB, lerpFactor);
            animationStateBufferIsDirty = true;
        }

        public void PlayAnimation(uint instanceID, in Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta clip, bool loop, in Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta? nextClip = null)
        {
            // A follow-up clip is only used for non-looping playback; without one, nextClip stores
            // the clip itself and is never used.
            bool useNextClip = nextClip.HasValue && !loop;

            // Replaces any clip already playing on this instance.
            currentPlayingAnimations[instanceID] = new PlayAnimationData(instanceID, clip, loop, nextClip.HasValue ? nextClip.Value : clip, useNextClip);

            // Written through a reference, so the stored element changes directly; the ID must
            // have a slot from AddInstance.
            ref AnimationState state = ref animationStateBufferData[(int) instanceID];

            state.sampleA = (ushort) clip.startIndexSample;
            state.sampleB = (ushort) (clip.startIndexSample + 1);
            state.lerpAB = 0.0f;

            int maxSamples = clip.startIndexSample + clip.sampleCount;
            // For a one-sample clip, start + 1 equals the end, so both samples point at the single
            // sample and blending has no effect.
            if (state.sampleB >= maxSamples)
            {
                state.sampleB = state.sampleA;
            }
            animationStateBufferIsDirty = true;
        }

        public void StopAnimation(uint instanceID)
        {
            // Only stops stepping; the state buffer keeps the last written samples and blend
            // factor.
            if (currentPlayingAnimations.ContainsKey(instanceID))
                currentPlayingAnimations.Remove(instanceID);
        }

        public void Tick(float deltaTime)
        {
            if (staticAnimationDataDirty)
            {
                staticAnimationDataDirty = false;

                // Buffers are recreated only when the CPU array grew past the GPU count; otherwise
                // the existing buffer is reused.
                if(animationMetaDataBuffer == null || (animationMetaDataBufferData.Length > animationMetaDataBuffer.count))
                {
                    DisposeBuffer(animationMetaDataBuffer);
                    animationMetaDataBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, animationMetaDataBufferData.Length, AnimationMetaData.Size());
                }
                // Uploads only the used entries, not the whole capacity.
                animationMetaDataBuffer.SetData(animationMetaDataBufferData, 0, 0, currentAnimationMetaDataCount);


                if (animationSampleDataBuffer == null || (animationSampleDataBufferData.Length > animationSampleDataBuffer.count))
                {
                    DisposeBuffer(animationSampleDataBuffer);
                    animationSampleDataBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, animationSampleDataBufferData.Length, Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.CompressedGPUMatrix.Size());
                }
                animationSampleDataBuffer.SetData(animationSampleDataBufferData, 0, 0, currentAnimationSampleDataCount);
            }


            foreach (PlayAnimationData animData in currentPlayingAnimations.Values)
            {
                PlayAnimationData anim = animData;
                ref AnimationState state = ref animationStateBufferData[anim.instanceID];
                // With deltaTime 0.05 and lerpAB 0.5, lerp becomes 0.5 + 0.6 = 1.1, so the pair
                // advances and 0.1 carries over.
                float lerp = state.lerpAB + deltaTime * fps;

                if (lerp >= 1.0f)
                {
                    // Only the fraction survives, so one Tick moves at most one sample even when
                    // deltaTime covers several sample steps.
                    lerp = math.frac(lerp);

                    ushort possibleNextB = (ushort) (state.sampleB + 1);
                    // Exclusive end of the clip in the sample pool: start 10, count 4 gives 14.
                    int maxSamples = anim.clip.startIndexSample + anim.clip.sampleCount;

                    //End of clip lopping back
                    if (possibleNextB == maxSamples)
                    {
                        // With start 10, count 4: at A=12, B=13, B+1 equals 14, so A becomes 13
                        // and B becomes 10, blending the last sample back into the first.
                        if (anim.loop)
                        {
                            state.sampleA = state.sampleB;
                            state.sampleB = (ushort) anim.clip.startIndexSample;
                        }
                        else if(anim.useNextClip)
                        {
                            // The factor is pinned at 1 and both samples are set to the clip's
                            // last sample, so the pose holds there until the follow-up clip starts
                            // after the loop.
                            lerp = 1.0f;
                            state.sampleA = (ushort) System.Math.Max(0, maxSamples - 1);
                            state.sampleB = state.sampleA;

                            _nonLoopingPlayNextAsLooping.Enqueue(new NonLoopingPlayNextAsLooping(anim.instanceID, anim.nextClip));
                        }
                        else
                        {
                            lerp = 1.0f;
                            state.sampleA = (ushort) System.Math.Max(0, maxSamples - 1);
                            state.sampleB = state.sampleA;

                            // Stopped after enumeration, leaving the instance frozen on the last
                            // sample.
                            _nonLoopingStop.Enqueue(anim.instanceID);
                        }
                    }
                    //End of bounding frames for clip - retrigger to begining or end of clip depending on if we are looping or not
                    else if (state.sampleB <= state.sampleA)
                    {
                        // Reached after a loop wrap, where B (start) is below A (last). Following
                        // the start 10, count 4 case, A=13, B=10 becomes A=10, B=11.
                        if (anim.loop)
                        {
                            state.sampleA = (ushort) anim.clip.startIndexSample;
                            state.sampleB = (ushort) (state.sampleA + 1);
                        }
                        else if (anim.useNextClip)
                        {
                            lerp = 1.0f;
                            state.sampleA = (ushort) System.Math.Max(0, maxSamples - 1);
                            state.sampleB = state.sampleA;

                            _nonLoopingPlayNextAsLooping.Enqueue(new NonLoopingPlayNextAsLooping(anim.instanceID, anim.nextClip));
                        }
                        else
                        {
                            lerp = 1.0f;
                            state.sampleA = (ushort) System.Math.Max(0, maxSamples - 1);
                            state.sampleB = state.sampleA;

                            _nonLoopingStop.Enqueue(anim.instanceID);
                        }
                    }
                    //General skip 
                    else
                    {
                        // Normal step: A=11, B=12 becomes A=12, B=13.
                        state.sampleA += 1;
                        state.sampleB = possibleNextB;
                    }
                }

                state.lerpAB = lerp;
                animationStateBufferIsDirty = true;
            }

            // Stops run before follow-ups; each playing instance lands in at most one queue per
            // Tick, so the order only matters across instances.
            while (_nonLoopingStop.Count > 0)
            {
                StopAnimation(_nonLoopingStop.Dequeue());
            }

            while (_nonLoopingPlayNextAsLooping.Count > 0)
            {
                NonLoopingPlayNextAsLooping nextLoop = _nonLoopingPlayNextAsLooping.Dequeue();
                // The follow-up clip always replays as a looping clip with no follow-up of its
                // own.
                PlayAnimation(nextLoop.instanceID, nextLoop.clip, true, null);
            }

            if (animationStateBufferIsDirty)
            {
                // Regrows the GPU buffer after AddInstance enlarged the array; then the whole
                // array is uploaded, including slots for unused IDs.
                if(animationStateBufferData.Length > animationStateBuffer.count)
                {
                    DisposeBuffer(animationStateBuffer);
                    animationStateBuffer = new GraphicsBuffer(GraphicsBuffer.Target.Structured, animationStateBufferData.Length, AnimationState.Size());
                }

                animationStateBuffer.SetData(animationStateBufferData);                
            }
        }

        /// <summary>
        /// Returns the metadata index the mesh's animation data was stored at. Without animation
        /// data, nothing is added and the current count is returned unchanged.
        /// </summary>
        public int CreateAnimationID(ref IndirectRendering.MeshMeta _meta)
        {
            int AnimationMetaOffset = currentAnimationMetaDataCount;

            if (_meta.animationData != null)
            {
                if(currentAnimationMetaDataCount >= animationMetaDataBufferData.Length)
                {
                    // Metadata capacity grows in steps of 32 entries.
                    System.Array.Resize(ref animationMetaDataBufferData, animationMetaDataBufferData.Length + 32);
                }
                // The metadata records where this mesh's matrices begin in the shared pool, before
                // the count is advanced by the copy below.
                animationMetaDataBufferData[currentAnimationMetaDataCount] = new AnimationMetaData((byte) _meta.animationData.matricesPerSample, currentAnimationSampleDataCount);
                currentAnimationMetaDataCount++;


                int totalSampleMatrices = _meta.animationData.matrices.Length;
                if (currentAnimationSampleDataCount + totalSampleMatrices >= animationSampleDataBufferData.Length)
                {
                    // Grows by at least 65535 matrices, or by the whole clip set when it is
                    // larger.
                    System.Array.Resize(ref animationSampleDataBufferData, animationSampleDataBufferData.Length + System.Math.Max(65535, totalSampleMatrices));
                }

                System.Array.Copy(_meta.animationData.matrices, 0, animationSampleDataBufferData, currentAnimationSampleDataCount, totalSampleMatrices);
                currentAnimationSampleDataCount += totalSampleMatrices;

                staticAnimationDataDirty = true;
            }

            // The index assigned before the entry was appended, so the first animated mesh gets 0.
            return AnimationMetaOffset;
        }

        /// <summary>
        /// Returns the current buffer object; it is replaced when the array grows, so callers
        /// should fetch it again after Tick.
        /// </summary>
        public GraphicsBuffer AnimationStateBuffer()
        {
            return animationStateBuffer;
        }

        /// <summary>
        /// Null until a Tick has run after the first CreateAnimationID call with animation data.
        /// </summary>
        public GraphicsBuffer AnimationSampleDataBuffer()
        {
            return animationSampleDataBuffer;
        }

        public GraphicsBuffer AnimationMetaDataBuffer()
        {
            return animationMetaDataBuffer;
        }

        /// <summary>
        /// Returns a reference into the CPU array; writes through it do not set the dirty flag
        /// themselves and are uploaded only on a Tick that uploads state.
        /// </summary>
        public ref AnimationState GetCurrentAnimationState(uint instanceID)
        {
            return ref animationStateBufferData[instanceID];
        }

        private void DisposeBuffer(GraphicsBuffer buffer)
        {
            if(buffer != null)
            {
                buffer.Release();
                buffer.Dispose();
            }
        }

        /// <summary>
        /// Nulls every array and collection, so no other method can be used on this object
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            DisposeBuffer(animationMetaDataBuffer);
            animationMetaDataBufferData = null;

            DisposeBuffer(animationSampleDataBuffer);
            animationSampleDataBufferData = null;

            DisposeBuffer(animationStateBuffer);
            animationStateBufferData = null;

            animationStateBufferIsDirty = false;

            currentAnimationMetaDataCount = 0;
            currentAnimationSampleDataCount = 0;

            currentPlayingAnimations.Clear();
            currentPlayingAnimations = null;

            staticAnimationDataDirty = false;

            _nonLoopingPlayNextAsLooping.Clear();
            _nonLoopingPlayNextAsLooping = null;
            _nonLoopingStop.Clear();
            _nonLoopingStop = null;
        }

        /// <summary>
        /// Packs one entry into 32 bits: the low 8 bits hold the bone count and the upper 24 bits
        /// hold the pool start index. For example, 30 bones at start 1000 give 30 | (1000 &lt;&lt;
        /// 8) = 256030. Only counts up to 255 and starts below 2^24 fit.
        /// </summary>
        private struct AnimationMetaData
        {
            public uint boneCountAndSampleDataStartIndex;

            public AnimationMetaData(byte boneCount, int animationSampleDataBufferStartIndex)
            {
                boneCountAndSampleDataStartIndex = (uint) boneCount | ((uint) animationSampleDataBufferStartIndex << 8);
            }

            public static int Size()
            {
                return sizeof(uint);
            }
        }
        private struct NonLoopingPlayNextAsLooping
        {
            public uint instanceID;
            public Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta clip;

            public NonLoopingPlayNextAsLooping(uint instanceID, Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta clip)
            {
                this.instanceID = instanceID;
                this.clip = clip;
            }
        }
        /// <summary>
        /// Laid out as a float followed by two 16-bit sample indices, 8 bytes in total, which is
        /// the stride Size reports to the GPU buffer.
        /// </summary>
        public struct AnimationState
        {
            public float lerpAB;
            public ushort sampleA;
            public ushort sampleB;

            public AnimationState(ushort sampleA, ushort sampleB, float lerp)
            {
                lerpAB = lerp;
                this.sampleA = sampleA;
                this.sampleB = sampleB;
            }

            public static int Size()
            {
                return sizeof(float) + sizeof(ushort) + sizeof(ushort);
            }
        }

        /// <summary>
        /// Snapshot of one PlayAnimation call, used by Tick to find the clip range and to decide
        /// what happens at the clip's end.
        /// </summary>
        private struct PlayAnimationData
        {
            public Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta clip;
            public Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta nextClip;
            public bool loop;
            public uint instanceID;
            public bool useNextClip;

            public PlayAnimationData(uint instanceID, Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta clip, bool loop, Assets.MeshAsset.MeshDataBlob.CompressedAnimationData.AnimationMeta nextClip, bool useNextClip)
            {
                this.instanceID = instanceID;
                this.clip = clip;
                this.loop = loop;
                this.nextClip = nextClip;
                this.useNextClip = useNextClip;
            }
        }
    }
}
