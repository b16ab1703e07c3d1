/*
 * Maps printable characters to fixed 23×48 pixel glyph cells packed into the shared 512-pixel font
 * texture, giving pixel rects or bottom-origin UV rects for text meshes.
 */
using UnityEngine;

public class DFont {
	private const int firstChar = 32;
	private const int charCount = 95;

	private static Vector2[] charset;
	
	public static int Width {
		get {
			return 23;
		}
	}
	
	public static int Height {
		get {
			return 48;
		}
	}
	
	public static float Aspect {
		get {
			return (float)Width / (float)Height;
		}
	}

	private static void Init() {
		if (charset != null) {
			return;
		}
		int gap = 1;
		charset = new Vector2[charCount];
		int x = 0;
		int y = 0;
		// With a 24-pixel pitch, 21 cells fit per row (the last at x 480), so 95 glyphs fill five
		// rows 49 pixels apart.
		for (int i = 0; i < charCount; ++i) {
			charset[i] = new Vector2(x, y);
			x += Width + gap;
			if (x + Width > DSys.TextureWidth) {
				x = 0;
				y += Height + gap;
			}
		}
	}

	public static Rect CharRect(char c) {
		Init ();
		int ic = (int)c;
		ic -= firstChar;
		// Characters outside 32..126 fall back to the first cell.
		if (ic < 0 || ic >= charCount) {
			ic = 0;
		}
		return new Rect (charset [ic].x, charset [ic].y, Width, Height);
	}
	
	public static Rect CharUV(char c) {
		Rect uv = CharRect (c);
		float w = uv.width / DSys.TextureWidth;
		float h = uv.height / DSys.TextureHeight;
		float x = uv.x / DSys.TextureWidth;
		float y = 1 - h - uv.y / DSys.TextureHeight;
		return new Rect (x, y, w, h);
	}
}
