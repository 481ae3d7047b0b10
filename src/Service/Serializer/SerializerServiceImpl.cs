/*
 * Wraps OdinSerializer for in-memory and save-game file serialization. One serialization context
 * and one deserialization context are built in InitializeAsync, each with its own
 * EventChainStringReferenceResolver over the asset service, and every call reuses them. Disk
 * operations target the SaveGames domain, either through the file system service's byte helpers or
 * directly through file streams, with optional GZip compression.
 */
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Framework.Services;
using JetBrains.Annotations;
using OdinSerializer;
using Service.Asset;
using Service.EventService;
using Service.FileSystem;
using UnityEngine;

namespace Service.Serializer
{
	[UsedImplicitly]
	public class SerializerServiceImpl : ISerializerService
	{
		[InjectService]
		private IFileSystemService fileSystemService;
		
		[InjectService]
		private IAssetService assetService;

		/// <summary>
		/// Both contexts are null until InitializeAsync runs, so every serialize or deserialize
		/// call depends on it having completed.
		/// </summary>
		private SerializationContext serializationContext;
		private DeserializationContext deserializationContext;
		
		public async Task InitializeAsync()
		{
			serializationContext = new SerializationContext
			{
				StringReferenceResolver = new EventChainStringReferenceResolver(assetService)
			};
			deserializationContext = new DeserializationContext
			{
				StringReferenceResolver = new EventChainStringReferenceResolver(assetService)
			};
			
			await Task.Yield();
		}

		public byte[] Serialize<T>(T data, DataFormat dataFormat = DataFormat.Binary)
		{
			// Clears references kept from an earlier call, so each payload is self-contained.
			serializationContext.ResetInternalReferences();
			return SerializationUtility.SerializeValue(data, dataFormat, serializationContext);
		}

		public T Deserialize<T>(byte[] data, DataFormat dataFormat = DataFormat.Binary)
		{
			return SerializationUtility.DeserializeValue<T>(data, dataFormat, deserializationContext);
		}

		public bool SerializeToDisk<T>(T data, string filename, bool compress, DataFormat dataFormat = DataFormat.Binary, bool useStream = false)
		{
			// see: https://odininspector.com/forum/t/serializing-a-class-to-a-larger-than-512-bits-file/1527/2

			if (useStream)
			{
				// The stream path writes directly to the resolved save path and bypasses the file
				// system service's write helper.
				string fullPath = fileSystemService.GetPath(FSDomain.SaveGames, filename);
				if (File.Exists(fullPath))
				{
					File.Delete(fullPath);
				}

				using (FileStream fileStream = new FileStream(fullPath, FileMode.Create))
				{
					if (compress)
					{
						// The compression stream is disposed before the file stream, which writes
						// the remaining compressed bytes before the file closes. The return inside
						// the using blocks still runs both disposals.
						using (GZipStream compressionStream = new GZipStream(fileStream, CompressionMode.Compress))
						{
							try
							{
								serializationContext.ResetInternalReferences();
								SerializationUtility.SerializeValue(data, compressionStream, dataFormat, serializationContext);
								return true;
							}
							catch (System.Exception e)
							{
								UnityEngine.Debug.LogException(e);
								return false;
							}
						}
					}
					else
					{
						try
						{
							serializationContext.ResetInternalReferences();
							SerializationUtility.SerializeValue(data, fileStream, dataFormat, serializationContext);
							return true;
						}
						catch (System.Exception e)
						{
							UnityEngine.Debug.LogException(e);
							return false;
						}
					}
				}
			}
			else //WITHOUT STREAM: 
			{
				// Builds the whole payload in memory first. Compression, if any, is left to the
				// file system service.
				byte[] bytes = Serialize(data, dataFormat);

				return fileSystemService.WriteBytesToFileAtDomain(FSDomain.SaveGames, filename, bytes, compress);
			}
		}

		public T DeserializeFromDisk<T>(string filename, bool compressed, DataFormat dataFormat = DataFormat.Binary, bool useStream = false)
		{
			// see: https://odininspector.com/forum/t/serializing-a-class-to-a-larger-than-512-bits-file/1527/2
			if (useStream)
			{
				string fullPath = fileSystemService.GetPath(FSDomain.SaveGames, filename);
				if (compressed)
				{
					// WITH INPUT STREAM & COMPRESSION
					using (var memoryStream = new MemoryStream())
					{
						using (FileStream fileStream = new FileStream(fullPath, FileMode.Open))
						{
							using (GZipStream decompressionStream = new GZipStream(fileStream, CompressionMode.Decompress))
							{
								decompressionStream.CopyTo(memoryStream);
							}
						}
						// Rewinds to the start, since the copy leaves the stream positioned at its
						// end.
						memoryStream.Position = 0;
						return SerializationUtility.DeserializeValue<T>(memoryStream, dataFormat, deserializationContext);
					}
				}
				else
				{
					// WITH INPUT STREAM, WITHOUT COMPRESSION
					using (var memoryStream = new MemoryStream())
					{
						using (FileStream fileStream = new FileStream(fullPath, FileMode.Open))
						{
							fileStream.CopyTo(memoryStream);
						}
						memoryStream.Position = 0;
						return SerializationUtility.DeserializeValue<T>(memoryStream, dataFormat, deserializationContext);
					}
				}
			}
			else		// WITHOUT STREAM: 
			{
				// The file system service loads the bytes, and decompresses them when compressed
				// is true, before the in-memory Deserialize.
				byte[] bytes = fileSystemService.LoadFileAsBytesAtDomain(FSDomain.SaveGames, filename, compressed);
				return Deserialize<T>(bytes, dataFormat);
			}
		}

		public void OnNewSession()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			await Task.Yield();
		}

		public void OnQuit()
		{
		}
		
		public void OnExitSession()
		{
		}
	}
}
