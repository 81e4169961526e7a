// Part of the stand-in for the Unity engine: renderers, materials, textures, fonts and the camera (recorded, never drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;

        // Every renderer works on its own instances, as the engine's renderer.material does.
        Material Own(int i)
        {
            // The copy keeps the source name, whereas Unity appends " (Instance)" to the name of a
            // material it instantiates for a renderer.
            if (mats[i] is not null && mats[i].owner != this) mats[i] = new Material(mats[i]) { owner = this };
            return mats[i];
        }

        public Material material
        {
            get
            {
                if (mats.Length == 0) mats = new[] { new Material { owner = this } };
                return Own(0);
            }
            set
            {
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++) Own(i);
                return (Material[])mats.Clone();
            }
            set { mats = (Material[])value.Clone(); }
        }

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            Renderer r = (Renderer)original;
            enabled = r.enabled;
            castShadows = r.castShadows;
            receiveShadows = r.receiveShadows;
            mats = Array.ConvertAll(r.mats, m => m is null ? null : new Material(m) { owner = this });
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        float startWidth = 1f, endWidth = 1f;
        Color startColor = Color.white, endColor = Color.white;

        public bool useWorldSpace { get; set; } = true;

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            base.CopyFrom(original, map);
            LineRenderer l = (LineRenderer)original;
            positions = (Vector3[])l.positions.Clone();
            startWidth = l.startWidth; endWidth = l.endWidth;
            startColor = l.startColor; endColor = l.endColor;
            useWorldSpace = l.useWorldSpace;
        }
    }

    public class Material : Object
    {
        internal Renderer owner;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        // Stand-in: a blank material (the engine needs a shader).
        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get; set; } = Color.white;

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName)
        {
            return textures.TryGetValue(propertyName, out Texture t) ? t : null;
        }
    }

    public class Texture : Object
    {
        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored, whereas Unity's Texture2D keeps them as its size.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Camera : Behaviour
    {
        float? fixedAspect;

        public float fieldOfView { get; set; } = 60f;

        public float aspect
        {
            get { return fixedAspect ?? (float)Screen.width / Screen.height; }
            set { fixedAspect = value; }
        }

        // The first enabled camera on an active scene object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                {
                    if (g.destroyed || g.tag != "MainCamera" || !g.InScene || !g.activeInHierarchy) continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c is not null && c.enabled) return c;
                }
                return null;
            }
        }

        float TanHalfFov { get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); } }

        // Screen points are in pixels with the origin at the bottom left.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Quaternion r = transform.rotation;
            float nx = (2f * position.x / Screen.width - 1f) * TanHalfFov * aspect;
            float ny = (2f * position.y / Screen.height - 1f) * TanHalfFov;
            Vector3 dir = r * Vector3.forward + r * Vector3.right * nx + r * Vector3.up * ny;
            // The ray starts at the camera position, whereas Unity's ScreenPointToRay starts it on
            // the near clip plane.
            return new Ray(transform.position, dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 d = position - transform.position;
            float z = Vector3.Dot(d, r * Vector3.forward);
            float x = Vector3.Dot(d, r * Vector3.right) / (z * TanHalfFov * aspect);
            float y = Vector3.Dot(d, r * Vector3.up) / (z * TanHalfFov);
            return new Vector3((x + 1f) / 2f * Screen.width, (y + 1f) / 2f * Screen.height, z);
        }

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            base.CopyFrom(original, map);
            Camera c = (Camera)original;
            fieldOfView = c.fieldOfView;
            fixedAspect = c.fixedAspect;
        }
    }
}
