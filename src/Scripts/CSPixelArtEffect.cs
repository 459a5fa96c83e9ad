/*
 * After the camera renders, copies the screen into a point-filtered texture and clears the
 * buffers. It then redraws the texture as a full-screen quad once per material pass, so the
 * material's shader processes the whole frame.
 */
using UnityEngine;

public class CSPixelArtEffect : MonoBehaviour {

	public Texture2D renderToTexture = null;
	Rect captureZone;

	public Material material = null;

	void Start () {
		// The capture size is taken once at Start and stays fixed when the screen is later
		// resized.
		captureZone = new Rect(0, 0, Screen.width, Screen.height);
		renderToTexture = new Texture2D (Mathf.RoundToInt(captureZone.width), Mathf.RoundToInt(captureZone.height), TextureFormat.RGB24, false);
		renderToTexture.filterMode = FilterMode.Point;
	}

	void OnPostRender () {
		renderToTexture.ReadPixels(captureZone, 0,0);
		renderToTexture.Apply();
		GL.Clear(true, true, Color.red);

		material.SetTexture ("_MainTex", renderToTexture);

		GL.PushMatrix ();
		// LoadOrtho maps 0..1 onto the screen, matching the quad's vertices.
		GL.LoadOrtho ();
		for (int i = 0; i < material.passCount; i++) {
			material.SetPass (i);
			GL.Begin (GL.QUADS);
			GL.Color (Color.white);
			GL.TexCoord2(0, 0);
			GL.Vertex3(0, 0, 0.1F);
			GL.TexCoord2(1, 0);
			GL.Vertex3(1, 0, 0.1F);
			GL.TexCoord2(1, 1);
			GL.Vertex3(1, 1, 0.1F);
			GL.TexCoord2(0, 1);
			GL.Vertex3(0, 1, 0.1F);
			GL.End ();
			}
		GL.PopMatrix ();
	}
}
