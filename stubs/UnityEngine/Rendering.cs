// Stand-in for Unity's rendering types (Renderer, MeshRenderer, Material, Texture, Texture2D, Shader,
// Camera, ParticleEmitter, ParticleSystem, Gizmos): they hold what the scripts set and nothing is
// drawn; Camera.main and WorldToScreenPoint do the real lookup and projection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    // A blank placeholder picture; nothing reads its size, so it is not kept.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Shader : Object
    {
        // The highest shader level of detail used everywhere.
        public static int globalMaximumLOD = int.MaxValue;
    }

    public class Material : Object
    {
        [SerializeField] Color materialColor = Color.white;
        [SerializeField] Texture materialTexture;
        [SerializeField] Vector2 materialTextureOffset;

        public Material()
        {
        }

        // A copy of the source's name, color, texture and offset.
        public Material(Material source)
        {
            if (source == null)
                return;
            name = source.name;
            materialColor = source.materialColor;
            materialTexture = source.materialTexture;
            materialTextureOffset = source.materialTextureOffset;
        }

        public Color color
        {
            get { return materialColor; }
            set { materialColor = value; }
        }

        public Texture mainTexture
        {
            get { return materialTexture; }
            set { materialTexture = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return materialTextureOffset; }
            set { materialTextureOffset = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] rendererMaterials = new Material[0];

        // Whether the first material is this renderer's own copy.
        bool ownsMaterial;

        // Nothing is culled: every renderer counts as seen by a camera.
        public bool isVisible
        {
            get { return true; }
        }

        public Material sharedMaterial
        {
            get { return rendererMaterials.Length > 0 ? rendererMaterials[0] : null; }
            set
            {
                SetFirst(value);
                ownsMaterial = false;
            }
        }

        // A copy of the array: change it and assign it back.
        public Material[] sharedMaterials
        {
            get { return (Material[])rendererMaterials.Clone(); }
            set
            {
                rendererMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                ownsMaterial = false;
            }
        }

        // The first material as this renderer's own: a copy of the shared one made on first read
        // ("<name> (Instance)"), so that changing it leaves the other renderers alone.
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null)
                    return null;
                if (!ownsMaterial)
                {
                    Material copy = new Material(shared);
                    copy.name = shared.name + " (Instance)";
                    SetFirst(copy);
                    ownsMaterial = true;
                }
                return rendererMaterials[0];
            }
            set
            {
                SetFirst(value);
                ownsMaterial = false;
            }
        }

        void SetFirst(Material m)
        {
            if (rendererMaterials.Length == 0)
                rendererMaterials = new Material[1];
            rendererMaterials[0] = m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;     // vertical, degrees
        public Rect rect = new Rect(0f, 0f, 1f, 1f);   // the viewport, as parts of the screen
        public float orthographicSize = 5f; // half the viewport's height in world units

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.Live<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                }
                return null;
            }
        }

        // Pixels from the bottom left of the screen (x, y) and the distance in front of the camera
        // (z), through the camera's perspective projection and its viewport.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = t.InverseTransformDirection(position - t.position);
            float pixelX = rect.x * Screen.width;
            float pixelY = rect.y * Screen.height;
            float pixelWidth = rect.width * Screen.width;
            float pixelHeight = rect.height * Screen.height;
            float aspect = pixelHeight != 0f ? pixelWidth / pixelHeight : 1f;
            float half = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            float depth = local.z * half;
            float nx = depth != 0f ? local.x / (depth * aspect) : 0f;
            float ny = depth != 0f ? local.y / depth : 0f;
            return new Vector3(pixelX + (nx + 1f) * 0.5f * pixelWidth, pixelY + (ny + 1f) * 0.5f * pixelHeight, local.z);
        }
    }

    // The legacy particle emitter: emit turns continuous emission on or off; Emit sends a burst.
    public class ParticleEmitter : Component
    {
        public bool emit = true;

        public void Emit()
        {
        }

        public void Emit(int count)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }

    // Editor-only drawing: does nothing in the player.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
