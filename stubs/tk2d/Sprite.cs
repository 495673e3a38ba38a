// Stand-in for tk2d's sprites (tk2dBaseSprite, tk2dSprite) and their sprite collection (tk2dSpriteCollectionData, tk2dSpriteDefinition); the art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of a collection: a name only, since the art is blank.</summary>
public class tk2dSpriteDefinition
{
    public string name;
    public tk2dSpriteDefinition(string name) { this.name = name; }
}

/// <summary>The sprites a sprite can show; a sprite id is an index into the list.</summary>
public class tk2dSpriteCollectionData
{
    public List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    public tk2dSpriteCollectionData(params string[] names)
    {
        foreach (string n in names) spriteDefinitions.Add(new tk2dSpriteDefinition(n));
    }

    /// <summary>The id of the sprite with that name, or -1.</summary>
    public int GetSpriteIdByName(string name) => spriteDefinitions.FindIndex(d => d.name == name);
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData();
    /// <summary>The blank placeholder's size in units at scale 1.</summary>
    public Vector2 placeholderSize = new Vector2(1f, 1f);
    public Vector3 scale = Vector3.one;
    public Color color = Color.white;
    public bool FlipX;
    public int SortingOrder;
    [SerializeField] int _spriteId;

    public int spriteId { get => _spriteId; set => SetSprite(value); }

    /// <summary>The definition shown now, or null when the id is outside the collection.</summary>
    public tk2dSpriteDefinition CurrentSprite =>
        Collection != null && _spriteId >= 0 && _spriteId < Collection.spriteDefinitions.Count ? Collection.spriteDefinitions[_spriteId] : null;

    public void SetSprite(int newSpriteId) { _spriteId = newSpriteId; }

    /// <summary>Shows the collection's sprite of that name; false (sprite unchanged) if it has none.</summary>
    public bool SetSprite(string spriteName)
    {
        int id = Collection != null ? Collection.GetSpriteIdByName(spriteName) : -1;
        if (id < 0) { Debug.LogError("SetSprite: sprite \"" + spriteName + "\" is not in the collection of " + name); return false; }
        _spriteId = id;
        return true;
    }

    /// <summary>Shows the sprite with that id in another collection (as an animation frame does).</summary>
    public void SetSprite(tk2dSpriteCollectionData collection, int newSpriteId)
    {
        if (collection != null) Collection = collection;
        _spriteId = newSpriteId;
    }

    /// <summary>Local bounds: the placeholder size times the scale, centred on the sprite.</summary>
    public Bounds GetBounds() =>
        new Bounds(Vector3.zero, new Vector3(Mathf.Abs(placeholderSize.x * scale.x), Mathf.Abs(placeholderSize.y * scale.y), 0f));
}

public class tk2dSprite : tk2dBaseSprite { }
