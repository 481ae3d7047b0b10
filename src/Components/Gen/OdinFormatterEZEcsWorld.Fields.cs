// World glue of OdinFormatterEZEcsWorld: the serializers its static constructor fetches and the
// constants Write puts into the stream and Read checks.
using System;
using System.Collections.Generic;
using Leopotam.EcsLite;
using OdinSerializer;

namespace Components
{
	public partial class OdinFormatterEZEcsWorld
	{
		private static readonly Serializer<int> serInt;
		private static readonly Serializer<EcsWorld.EntityData[]> serEntityArray;
		private static readonly Serializer<int[]> serIntArray;
		private static readonly Serializer<string> serString;
		private static readonly Serializer<Data.WorldInfo> serWorldInfo;
		private static readonly Serializer<Type> serTypeSerializer;
		private static readonly Serializer<Queue<int>> serQueue;

		/// <summary>
		/// Marker int written after the Separator type tag, right before the entity array.
		/// </summary>
		private const int SEPARATOR = 0x53455041;

		/// <summary>
		/// Number of pools Write stores with a type tag.
		/// </summary>
		private const int AMOUNT_SERIALIZED_POOLS = 70;
	}
}
