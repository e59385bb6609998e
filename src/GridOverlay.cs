/*
 * Draws a flat grid of lines on the y = 0 plane after the camera renders, then draws any quads
 * queued through DrawLines in a second pass. Callers queue vertices during the frame, and
 * OnPostRender draws them and then clears the list, so quads must be queued again every frame to
 * stay visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GridOverlay : MonoBehaviour {
    public int gridSizeX;
    public int gridSizeZ;
    public float smallStep;
    public Material lineMaterial;

    Color extraColor;

    List<Vector3> lines = new List<Vector3>();

    [SerializeField] Color mainColor = new Color(0f, 1f, 0f, 1.0f);

    IEnumerator OnPostRender() {
        lineMaterial.SetPass(0);
        GL.Begin(GL.LINES);
        GL.Color(this.mainColor);
        // With gridSizeZ = 2 and smallStep = 1, z runs from -2 to 2, giving five lines parallel to
        // x that span from -gridSizeX to gridSizeX.
        for (float z = -gridSizeZ; z <= gridSizeZ; z++) {
            GL.Vertex3(-gridSizeX * smallStep, 0, z * smallStep);
            GL.Vertex3(gridSizeX * smallStep, 0, z * smallStep);
        }
        for (float x = -gridSizeX; x <= gridSizeX; x++) {
            GL.Vertex3(x * smallStep, 0, -gridSizeZ * smallStep);
            GL.Vertex3(x * smallStep, 0, gridSizeZ * smallStep);
        }
        GL.End();

        // Every four queued vertices form one quad, and all of them share the colour from the most
        // recent DrawLines call.
        GL.Begin(GL.QUADS);
        GL.Color(extraColor);
        for (int a = 0; a < lines.Count; a++) {
            GL.Vertex(lines[a]);
        }
        lines.Clear();
        GL.End();

        yield return new WaitForEndOfFrame();
    }

    public void DrawLines(Color color, params Vector3[] args) {
        this.extraColor = color;
        this.lines.AddRange(args);
    }
}
