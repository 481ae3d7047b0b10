/*
 * Caches shaders by name. GetShaderInstance returns a cached entry or looks the shader up with
 * Shader.Find, and it stores only non-null results, so a missing shader is searched again on every
 * call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	public static class ShaderLibrary
	{
		public static Dictionary<string, Shader> shaderInstances = new Dictionary<string, Shader>();
		public static Shader[] preLoadedShaders;

		public static Shader GetShaderInstance(string shaderName)
		{
			if (shaderInstances.ContainsKey(shaderName))
			{
				return shaderInstances[shaderName];
			}
			else
			{
				Shader shader = Shader.Find(shaderName);
				if (shader != null)
				{
					shaderInstances.Add(shaderName, shader);
				}
				return shader;
			}
		}
	}
}
