// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dClippedSprite,
// tk2dAnimatedSprite), sprite definitions and sprite collections. The game's art is not here:
// every sprite is one blank placeholder of a fixed size, and nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sprite: which picture of its collection it shows, flipped or tinted. Every picture is a blank
/// placeholder of 32 x 32 px (two tiles each way), centred on the sprite, since the game takes the
/// sizes for its collisions and placement from GetBounds().
/// </summary>
public class tk2dBaseSprite : MonoBehaviour
{
    public bool FlipX { get; set; }

    public bool FlipY { get; set; }

    public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

    public tk2dSpriteCollectionData Collection { get; set; } = new tk2dSpriteCollectionData();

    public int spriteId { get; set; }

    public tk2dSpriteDefinition CurrentSprite
    {
        get { return Collection.spriteDefinitions[spriteId]; }
    }

    public void SetSprite(string name)
    {
        spriteId = GetSpriteIdByName(name);
    }

    public int GetSpriteIdByName(string name)
    {
        return Collection.GetSpriteIdByName(name);
    }

    public Bounds GetBounds()
    {
        return CurrentSprite.GetBounds();
    }

    /// <summary>
    /// The placeholder has no transparent border to trim, so this is GetBounds().
    /// </summary>
    public Bounds GetUntrimmedBounds()
    {
        return GetBounds();
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>
/// A sprite shown only inside ClipRect (0..1 of its width and height).
/// </summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

/// <summary>
/// The older animated sprite; the game reads only its default playing rate, which is the
/// animator's.
/// </summary>
public class tk2dAnimatedSprite : tk2dSprite
{
    public static float DefaultFps
    {
        get { return tk2dSpriteAnimator.DefaultFps; }
    }
}

/// <summary>
/// One picture of a collection.
/// </summary>
public class tk2dSpriteDefinition
{
    public const float PlaceholderSize = 32f;

    public string name;

    public Bounds GetBounds()
    {
        return new Bounds(new Vector3(0f, 0f, 0f), new Vector3(PlaceholderSize, PlaceholderSize, 0f));
    }
}

/// <summary>
/// The pictures a sprite can show, by id. Id 0 is the blank picture a new sprite shows; a name
/// asked for the first time is given the next id.
/// </summary>
public class tk2dSpriteCollectionData
{
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>
    {
        new tk2dSpriteDefinition { name = "blank" }
    };

    public int GetSpriteIdByName(string name)
    {
        int id = spriteDefinitions.FindIndex(x => x.name == name);
        if (id < 0)
        {
            id = spriteDefinitions.Count;
            spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
        }
        return id;
    }
}
