/*
 * Implements the debug-line service with drawing turned off: AllowDraw returns false, the line
 * getters return null, and the draw calls do nothing. DrawCircle stops as soon as it gets no line
 * list, and the lifecycle hooks only yield or return.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace Service.DebugLines
{


    public class DebugLinesServiceImpl : IDebugLinesService, Framework.Services.IService
    {
        public bool AllowDraw() { return false; }

        public void DrawLine(Color c, ref Vector3 v0, ref Vector3 v1) { }
        public void DrawLines(Color c, Vector3[] lines) { }
        public void DrawLineStrip(Color c, Vector3[] positions) { }

        public void DrawLineLoop(Color c, Vector3[] vertices) {}

        public void DrawCircle(Color c, Vector3 center, float radius, Vector3 axis, int resolution = 32)
		{
			var lines = GetLinesForColor(c, true);
			if (lines == null)
				return;

			// Gets a vector perpendicular to axis by crossing it with forward, or with right when
			// axis is parallel to forward. Points advance by 2π/resolution from center + v, e.g.
			// resolution 4 gives four segments that end back at the start point.
			Vector3 v = Vector3.Cross(axis, Vector3.forward);
			if (v == Vector3.zero){
				v = Vector3.Cross(axis, Vector3.right);
			}
			v.Normalize();

			var y = Vector3.Cross(v, axis).normalized * radius;
			v *= radius;

			float step = 2 * Mathf.PI / resolution;
			var angle = step;

			var p0 = center + v;
			Vector3 p1;
			for (int i = 1; i <= resolution; ++i)
			{
				p1 = center + v * MathF.Cos(angle) + y * MathF.Sin(angle);
				lines.Add(new Tuple<Vector3, Vector3>(p0, p1));
				p0 = p1;

				angle += step;
			}

		}

		public List<Tuple<Vector3, Vector3>> GetLinesForColor(Color c, bool createIfMissing = false)
		{
			if( AllowDraw() == false ) return null;

			return null;
		}

		public List<Vector3[]> GetLineStripsForColor(Color c, bool createIfMissing = false)
		{
			if (AllowDraw() == false) return null;

			return null;
		}

		public async Task InitializeAsync()
		{
			await Task.Yield();
		}

		public void OnExitSession()
		{
		}

		public void OnNewSession()
		{
		}

		public void OnQuit()
		{
		}

		public async Task OnSaveGameLoaded()
		{
			await Task.Yield();
		}
	}
}
