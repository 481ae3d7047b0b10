using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Utils;

namespace Service.Terrain {
public class TextureCache {
	private Dictionary<Texture2D, CachedTextureData<float>> heightMapData = new();
	private Dictionary<Texture2D, CachedTextureData<NormalAOData>> normalMapData = new();
	private Dictionary<Texture2D, CachedTextureData<Color32>> maskMapData = new();
	private Dictionary<Texture2D, CachedTextureData<Color32>> groundTypeMapData = new();

	private List<CachedTextureData<float>> heightMapDataList = new();
	private List<CachedTextureData<NormalAOData>> normalMapDataList = new();
	private List<CachedTextureData<Color32>> maskMapDataList = new();
	private List<CachedTextureData<Color32>> groundTypeMapDataList = new();

	private void ProcessHeightEntry(float[] data, int index, ref Color sample)
		=> data[index] = sample.r;

	private void ProcessNormalAOEntry(NormalAOData[] data, int index, ref Color sample)
		=> data[index].FromSample(ref sample);

	private void ProcessColor32(Color32[] data, int index, ref Color sample)
		=> data[index] = sample;

	private void ProcessGroundData(Color32[] data, int index, ref Color sample) {
		// Each channel in 0..1 is scaled and truncated, so 1.0 becomes 255 and 0.999 becomes 254.
		data[index].r = (byte) (sample.r * 255);
		data[index].g = (byte) (sample.g * 255);
		data[index].b = (byte) (sample.b * 255);
		data[index].a = (byte) (sample.a * 255);
	}

	public CachedTextureData<float> GetHeightData(Texture2D heightMap) {
		heightMapData.TryGetValue(heightMap, out var cachedData);
		return cachedData;
	}
	
	public CachedTextureData<NormalAOData> GetNormalData(Texture2D normalMap) {
		normalMapData.TryGetValue(normalMap, out var cachedData);
		return cachedData;
	}
	
	public CachedTextureData<Color32> GetMaskData(Texture2D maskMap) {
		maskMapData.TryGetValue(maskMap, out var cachedData);
		return cachedData;
	}
	
	public CachedTextureData<Color32> GetGroundData(Texture2D groundTypeMap) {
		groundTypeMapData.TryGetValue(groundTypeMap, out var cachedData);
		return cachedData;
	}

	public CachedTextureData<float> UpdateHeightData(Texture2D heightMap) {
		UpdateGenericData(heightMap, heightMapData, heightMapDataList, ProcessHeightEntry, out var data);
		return data;
	}
	
	public CachedTextureData<NormalAOData> UpdateNormalData(Texture2D normalMap) {
		UpdateGenericData(normalMap, normalMapData, normalMapDataList, ProcessNormalAOEntry, out var data);
		return data;
	}

	public CachedTextureData<Color32> UpdateMaskData(Texture2D maskMap) {
		UpdateGenericData(maskMap, maskMapData, maskMapDataList, ProcessColor32, out var data);
		return data;
	}
	
	public CachedTextureData<Color32> UpdateGroundTypeData(Texture2D groundTypeMap) {
		UpdateGenericData(groundTypeMap, groundTypeMapData, groundTypeMapDataList, ProcessGroundData, out var data);
		return data;
	}

	/// <returns>true if data was updated</returns>
	public bool UpdateGenericData<T>(
		Texture2D texture,
		Dictionary<Texture2D, CachedTextureData<T>> mapData,
		List<CachedTextureData<T>> mapDataList,
		CachedTextureData<T>.ProcessEntryDelegate processEntryFunc,
		out CachedTextureData<T> cachedData
	) {
		// mapData and mapDataList must be identical except for the added cached data
		CheckAndRebuildMapDictionary(mapData, mapDataList);
		
		// Check if the texture was modified (CPU side + ignores file system changes)
		bool updated = false;
		if (mapData.TryGetValue(texture, out cachedData)) {
			// A texture that was destroyed is skipped here, as reading its width would throw.
			if (cachedData.IsValid && cachedData.WasModified) {
				UpdateCachedData(cachedData);
				updated = true;
			}
		} else {
			// Create a new entry
			mapData[texture] = cachedData = new(texture, processEntryFunc);
			mapDataList.Add(cachedData);

			UpdateCachedData(cachedData);
			updated = true;
		}
		return updated;
	}
	
	private void CheckAndRebuildMapDictionary<T>(Dictionary<Texture2D, CachedTextureData<T>> mapDataDict, List<CachedTextureData<T>> mapDataList) {
		// The two containers are compared only by count, so a change that keeps both counts equal
		// is not detected.
		if (mapDataDict.Count != mapDataList.Count) {
			// We have a higher number of cached data than dictionary entries :/
			// Probably because a texture is garbage collected, rebuilding may be required
			mapDataDict.Clear();
			for (int i = 0, l = mapDataList.Count; i < l; ++i) {
				// When several entries share a Texture the later one overwrites the earlier in the
				// dictionary, while the list keeps both.
				mapDataDict[mapDataList[i].Texture] = mapDataList[i];
			}
		}
	}

	public void RemoveCachedHeightData(Texture2D heightMap) {
		// Removes the entry from the list first so the counts stay equal and the next update does
		// not rebuild the dictionary.
		if (heightMapData.TryGetValue(heightMap, out var cached)) {
			heightMapDataList.Remove(cached);
		}
		heightMapData.Remove(heightMap);
	}
	
	public void RemoveCachedNormalData(Texture2D normalMap) {
		if (normalMapData.TryGetValue(normalMap, out var cached)) {
			normalMapDataList.Remove(cached);
		}
		normalMapData.Remove(normalMap);
	}
	
	public void RemoveCachedMaskData(Texture2D maskMap) {
		if (maskMapData.TryGetValue(maskMap, out var cached)) {
			maskMapDataList.Remove(cached);
		}
		maskMapData.Remove(maskMap);
	}
	
	public void RemoveCachedGroundTypeData(Texture2D groundTypeMap) {
		if (groundTypeMapData.TryGetValue(groundTypeMap, out var cached)) {
			groundTypeMapDataList.Remove(cached);
		}
		groundTypeMapData.Remove(groundTypeMap);
	}
	
	private void UpdateCachedData<T>(CachedTextureData<T> cachedData) {
		var textureToProcess = cachedData.Texture;
		// The data array is reallocated only when the texture size differs from the cached size;
		// pixels are re-read on every update.
		if (textureToProcess.width != cachedData.size.x || textureToProcess.height != cachedData.size.y) {
			cachedData.size = new(textureToProcess.width, textureToProcess.height);
			// uvScale is size minus one so uv 1.0 lands on the last pixel, e.g. a 256x128 texture
			// gives (255, 127) and uv (1, 1) maps to index 127 * 256 + 255.
			cachedData.uvScale = new(cachedData.size.x - 1, cachedData.size.y - 1);
			cachedData.data = new T[cachedData.size.x * cachedData.size.y];
		}

		var textureRawData = textureToProcess.GetPixels();
		for (int i = 0, l = textureRawData.Length; i < l; ++i) {
			cachedData.ProcessEntry(i, ref textureRawData[i]);
		}
		
		cachedData.AfterUpdate();
	}
	
	public class CachedTextureData<T> {
		private Texture2D texture;
		public T[] data;
		public Vector2Int size;
		public Vector2 uvScale;
		private ProcessEntryDelegate processEntry;
		private Dictionary<string, DataFilter> dataFilters = new();

		// Monitor changes
		public uint cachedTextureUpdateCount = uint.MaxValue;
		
		public CachedTextureData(Texture2D texture, ProcessEntryDelegate processEntry) {
			this.texture = texture;
			this.processEntry = processEntry;
		}

		public Texture2D Texture => texture;
		public bool IsValid => texture != null;
		public bool WasModified => texture.updateCount != cachedTextureUpdateCount;
		
		public void AfterUpdate() {
			cachedTextureUpdateCount = texture.updateCount;
		}

		public void ProcessEntry(int index, ref Color sample) => processEntry(data, index, ref sample);

		public DataFilter NewDataFilter(string name, DataFilter.Rule rule) {
			if (dataFilters.ContainsKey(name)) {
				Debug.LogWarning($"This CachedTextureData already has a filter named '{name}'. The old one will no longer be accessible by this name!");
			}
			var filter = new DataFilter(this, name, rule);
			dataFilters[name] = filter;
			return filter;
		}
		
		public DataFilter GetDataFilterByName(string name) {
			dataFilters.TryGetValue(name, out var filter);
			return filter;
		}

		public T GetValueAtUV(ref Vector2 uv) => data[GetIndexForUV(ref uv)];

		/// <summary>
		/// No clamping: uv outside 0..1 yields an index outside data and the array access throws.
		/// </summary>
		public int GetIndexForUV(ref Vector2 uv) {
			Vector2 coord = uv * uvScale;
			int x = Mathf.FloorToInt(coord.x);
			int y = Mathf.FloorToInt(coord.y);
			return y * size.x + x;
		}

		public class DataFilter {
			public delegate bool Rule(int index);

			public CachedTextureData<T> cachedTextureData;
			public string name;
			public Rule filterRule;
			private uint cachedTextureUpdateCount;
			
			/// <summary>
			/// Compares against the owner's count as of its last AfterUpdate, so it turns true once
			/// after each refresh of the owner.
			/// </summary>
			public bool NeedsUpdate => cachedTextureUpdateCount != cachedTextureData.cachedTextureUpdateCount;

			public List<Patch> patches;

			public DataFilter(CachedTextureData<T> cachedTextureData, string name, Rule rule) {
				this.cachedTextureData = cachedTextureData;
				this.name = name;
				filterRule = rule;
				Update();
			}

			public void Update() {
				var rows = FindRowStretches(cachedTextureData, filterRule);
				// Parallel.For adds rows in no fixed order, and BuildPatches needs them ordered by
				// y, so the sort must come before it.
				rows.Sort(StretchCompare);

				patches = BuildPatches(rows);
				cachedTextureUpdateCount = cachedTextureData.cachedTextureUpdateCount;
			}

			private static List<List<Stretch>> FindRowStretches(CachedTextureData<T> cachedTextureData, Rule rule) {
				// Find stretches by row
				List<List<Stretch>> rows = new();
				// rows is a plain List and Work runs on several threads, so every Add goes through
				// this lock.
				object stretchesLock = new();

				Parallel.For(0, cachedTextureData.size.y, Work);
				
				return rows;

				void Work(int y) {
					// Start with empty stretch
					List<Stretch> stretches = new();
					Stretch current = new();
					int offset = y * cachedTextureData.size.x;
					for (int x = 0; x < cachedTextureData.size.x; ++x) {
						// The rule receives the flat index y * size.x + x, not the coordinates.
						if (rule(offset)) {
							current.maxX = x;
							if (current.y < 0) {
								current.y = y;
								current.minX = x;
							}
						} else if (0 <= current.y) {
							// this stretch stopped, record it
							stretches.Add(current);
							// Start new stretch
							current = new();
						}
						++offset;
					}
					if (0 <= current.y) {
						// this stretch reached the last column, record it
						stretches.Add(current);
					}
					// Rows with no matching pixel are skipped, so consecutive entries in rows may
					// be several y apart.
					if (stretches.Count > 0) {
						lock (stretchesLock) {
							rows.Add(stretches);
						}
					}
				}
			}

			private static List<Patch> BuildPatches(List<List<Stretch>> rows) {
				// Make patches out of stretches
				List<Patch> allPatches = new();
				// Rows go in ascending y and each is joined only with the next entry, which is its
				// neighbour only when that y is exactly one more.
				for (int a = 0, aEnd = rows.Count, bEnd = rows.Count - 1; a < aEnd; ++a) {
					List<Stretch> currentRow = rows[a];
					// it is valid to replace this with a supplied dummy row
					List<Stretch> previousRow = a < bEnd ? rows[a + 1] : null;
					
					// Go through current row stretches
					for (int i = 0, end = currentRow.Count; i < end; ++i) {
						Stretch s1 = currentRow[i];
						// First, if this stretch is new we create a new patch for it
						if (s1.patch == null) {
							// This and all stretches it is connected to will belong
							// to the same patch, so crate it here
							allPatches.Add(new(s1));
						}

						// If previousRow is present it must be
						// consecutive, this is the invariant
						if (previousRow != null && s1.y + 1 == previousRow[0].y) {
							// Check stretches in the previous row
							// if they are connected
							for (int j = 0, jEnd = previousRow.Count; j < jEnd; ++j) {
								Stretch s2 = previousRow[j];
								// if the stretch is connected, merge patches
								if (s1.OverlapX(s2)) {
									// Two possibilities - connected patch is new
									// or existing (in which case the current approach
									// must allow connection to the farthest x
									if (s2.patch == null) {
										// New, add it to the current patch
										s1.patch.AddStretch(s2);
									} else if (s1.patch != s2.patch) {
										// Existing and different patch
										allPatches.Remove(s2.patch);
										// Merge the patches
										s1.patch.Merge(s2.patch);
									}
								}
							}
						}
					}
				}
				return allPatches;
			}

			// Returns <0 if a goes before b , =0 if equal, >0 if a goes after b
			private int StretchCompare(List<Stretch> a, List<Stretch> b) {
				// Each list came from one Work call, so all its stretches share a y and the first
				// one stands for the row.
				if (a[0].y == b[0].y) {
					return System.Math.Sign(a[0].minX - b[0].minX);
				}
				return System.Math.Sign(a[0].y - b[0].y);
			}

			public class Stretch {
				public int y, minX, maxX;
				public Patch patch;
			
				public Stretch() {
					y = -1;
					minX = -1;
					maxX = -1;
					patch = null;
				}
			
				// Range overlap - including edges
				public bool OverlapX(Stretch other) => minX <= other.maxX && !(maxX < other.minX);
			}
		
			public class Patch {
				public Vector2Int min;
				public Vector2Int max;
				public List<Stretch> stretches = new List<Stretch>();
		
				public Patch(Stretch stretch) {
					// Starts at the extremes so the first Min and Max take the stretch's own
					// values.
					min.x = min.y = int.MaxValue;
					max.x = max.y = int.MinValue;
					AddStretch(stretch);
				}

				public void Merge(Patch other) {
					// Make sure affiliated stretches point to this patch now
					for (int i = 0, end = other.stretches.Count; i < end; ++i) {
						other.stretches[i].patch = this;
					}
					// Add stretches to me
					stretches.AddRange(other.stretches);
					// Remove stretches from the other to prevent loops
					other.stretches.Clear();
					// Fix boundaries
					min.x = Mathf.Min(min.x, other.min.x);
					max.x = Mathf.Max(max.x, other.max.x);
					min.y = Mathf.Min(min.y, other.min.y);
					max.y = Mathf.Max(max.y, other.max.y);
				}

				public void AddStretch(Stretch n) {
					n.patch = this;
					stretches.Add(n);
					min.x = Mathf.Min(min.x, n.minX);
					max.x = Mathf.Max(max.x, n.maxX);
					// equal to first row
					if (stretches.Count == 1) {
						min.y = n.y;
					}
					max.y = n.y;
				}		
			}
		}

		public delegate void ProcessEntryDelegate(T[] data, int index, ref Color sample);
	}

	public struct NormalAOData {
		public Vector3 normal;
		public float ao;

		public void FromSample(ref Color sample) {
			normal.x = (sample.r * 2) - 1;
			normal.z = (sample.g * 2) - 1;
			// Red and green carry x and z in -1..1, e.g. 0.75 maps to 0.5; y is rebuilt from them
			// rather than read from blue, which holds the occlusion.
			normal.y = MathHelpers.ReconstructNormal3rdComponent(normal.x, normal.z);
			ao = sample.b;
		}
	}
}
}
