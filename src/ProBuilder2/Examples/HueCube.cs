/*
 * Builds a unit cube at startup and paints each group of coincident vertices its own fully
 * saturated hue, with hues spaced evenly around the colour wheel. It then pushes the colours to
 * the mesh and refreshes it.
 */
using UnityEngine;
using ProBuilder2.Common;

namespace ProBuilder2.Examples
{
	public class HueCube : MonoBehaviour
	{
		pb_Object pb;

		void Start()
		{
			// Create a cube with a scale factor of 1m
			pb = pb_ShapeGenerator.CubeGenerator(Vector3.one);

			// We'll want an entry for each vertex (not submesh index), so get
			// the sharedIndices as CommonVertexOperations will see quad faces as having 4 verts
			int len = pb.sharedIndices.Length;

			// In advance create some rainbow colors (one for each group of shared vertices)
			Color[] rainbowColors = new Color[len];
			for(int i = 0; i < len; i++)
			{
				// Hue steps evenly from 0 up to, but never reaching, 360 degrees; with 8 groups,
				// group 2 gets 2/8 * 360 = 90.
				rainbowColors[i] = HSVtoRGB( (float)i/(float)len * 360f, 1f, 1f);
			}
			
			Color[] colors = pb.colors;

			// Loop through all the shared indices (in order),
			// applying a color for that group of indices
			for(int i = 0; i < pb.sharedIndices.Length; i++)
			{
				// Cache the selected color
				Color c = rainbowColors[i];
				
				// For each index, apply this color to the vertex
				foreach(int n in pb.sharedIndices[i].array)
					colors[n] = c;
			}

			// Don't need to apply vertex colors each frame, but you can if you need to.
			pb.SetColors(colors);

			// Make face selections paint the correct vertex colors.
			pb.Refresh();
		}

		/// <summary>
		/// Converts a hue in degrees plus saturation and value in 0..1 into an opaque colour by
		/// splitting the hue into six 60-degree sectors; zero saturation returns grey at once.
		/// </summary>
		private static Color HSVtoRGB(float h, float s, float v)
		{
			if (s == 0)
				return new Color(v,v,v,1);
			h /= 60;
			float r, g, b;
			int i = (int)Mathf.Floor(h);
			// p is the position inside the sector. For h=90 the sector is 1 and p=0.5, so o=0,
			// n=0.5 and m=0.5, giving r=0.5, g=1, b=0.
			float p = h - i;
			float o = v * (1 - s);
			float n = v * (1 - s * p);
			float m = v * (1 - s * (1 - p));

			switch(i)
			{
			case 0:
				r = v;
				g = m;
				b = o;
				break;
			case 1:
				r = n;
				g = v;
				b = o;
				break;
			case 2:
				r = o;
				g = v;
				b = m;
				break;
			case 3:
				r = o;
				g = n;
				b = v;
				break;
			case 4:
				r = m;
				g = o;
				b = v;
				break;
			// Sector 5 lands here, as does a hue of exactly 360, which gives sector 6.
			default:
				r = v;
				g = o;
				b = n;
				break;
			}
			return new Color(r,g,b,1);
		}
	}
}
