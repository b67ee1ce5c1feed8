// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite,
// tk2dSpriteAnimator), its camera anchor and its legacy button: they keep the sprite name, size,
// colour and state; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour {
	public string spriteName = "";
	public Color color = Color.white;
	public int SortingOrder;

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite {
	public Vector2 dimensions = new Vector2(50, 50);
}

public class tk2dSpriteAnimator : MonoBehaviour {
	public bool Playing;
	public int CurrentFrame;

	public void PlayFromFrame(int frame) {
		CurrentFrame = frame;
		Playing = true;
	}

	public void Stop() { Playing = false; }
}

// Keeps an object at a screen edge of its camera; the stand-in keeps the scene's position.
public class tk2dCameraAnchor : MonoBehaviour {
	public Camera AnchorCamera;
	public void ForceUpdateTransform() { }
}

public class tk2dButton : MonoBehaviour { }
