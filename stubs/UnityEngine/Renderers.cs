// Stand-in for Unity's renderers (Renderer, SpriteRenderer, TrailRenderer, LineRenderer) : plain, they keep what is set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        // Missing art: a blank material until one is given.
        Material shared = new Material();
        [System.NonSerialized] Material instance;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get => shared;
            set
            {
                shared = value;
                instance = null;
            }
        }

        // Like Unity, reading material gives this renderer its own copy of the material it was given.
        public Material material
        {
            get
            {
                if (instance == null && shared != null)
                {
                    instance = new Material(shared);
                    shared = instance;
                }
                return shared;
            }
            set => sharedMaterial = value;
        }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float widthMultiplier { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public Gradient colorGradient { get; set; } = new Gradient();

        /// <summary>
        /// Empty, because this stub keeps no trail points, whereas Unity's Clear removes every
        /// point the trail has laid down.
        /// </summary>
        public void Clear()
        {
        }
    }

    public partial class LineRenderer : Renderer
    {
        List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count < value)
                {
                    positions.Add(Vector3.zero);
                }
                if (positions.Count > value)
                {
                    positions.RemoveRange(value, positions.Count - value);
                }
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }
}
