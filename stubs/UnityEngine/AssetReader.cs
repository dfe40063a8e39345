// Stand-in for Unity's asset files: reads the plain JSON form the Resources/ files use.
// - a data asset: {"type": "LayerSettings", "<field>": value, ...};
// - a prefab: {"name": "...", "active", "layer", "tag", "position", "rotation",
//   "components": [{"type": "UIScreen", "<field>": value}], "children": [ ... ]};
// - field values as Unity serializes them: public and [SerializeField] fields, enums by name,
//   [Serializable] classes and Unity structs as objects, lists as arrays, a reference inside the
//   prefab as the path of its GameObject from the root ("" is the root), a reference to another
//   asset as {"asset": "Path/In/Resources"}. An unknown field is an error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Turns the JSON text of an asset into objects: a root with "components" or "children" becomes
    /// a GameObject tree, any other root one typed asset filled field by field. In a prefab every
    /// GameObject and component is made before any field is filled, so a path reference can name
    /// any object of the tree.
    /// </summary>
    internal static class AssetReader
    {
        /// <summary>How an {"asset": path} reference is found; Resources by default, a bundle's own entries for a bundle.</summary>
        internal delegate Object AssetResolver(string a_Path, Type a_Type);

        internal static Object Read(string a_File, string a_Name)
        {
            return Read(File.ReadAllText(a_File), a_Name, Resources.Load);
        }

        internal static Object Read(string a_Json, string a_Name, AssetResolver a_Resolver)
        {
            using (JsonDocument document = JsonDocument.Parse(a_Json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement root = document.RootElement;
                try
                {
                    if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _))
                        return ReadPrefab(root, a_Name, a_Resolver);
                    return ReadAsset(root, a_Name, a_Resolver);
                }
                catch (Exception e)
                {
                    throw new InvalidDataException("Asset '" + a_Name + "': " + e.Message, e);
                }
            }
        }

        static Object ReadAsset(JsonElement a_Root, string a_Name, AssetResolver a_Resolver)
        {
            Type type = TypeOf(a_Root);
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = a_Name;
            Context context = new Context { m_Resolver = a_Resolver };
            FillFields(asset, a_Root, context, "type");
            Resources.AddAsset(asset);
            if (asset is ScriptableObject)
                Engine.SendMessage(asset, "OnEnable");
            return asset;
        }

        class Context
        {
            public GameObject m_Root;
            public AssetResolver m_Resolver;
        }

        static Object ReadPrefab(JsonElement a_Root, string a_Name, AssetResolver a_Resolver)
        {
            Context context = new Context { m_Resolver = a_Resolver };
            List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root = BuildGameObject(a_Root, null, a_Name, pending);
            context.m_Root = root;
            foreach (KeyValuePair<Component, JsonElement> pair in pending)
                FillFields(pair.Key, pair.Value, context, "type");
            return root;
        }

        static GameObject BuildGameObject(JsonElement a_Element, Transform a_Parent, string a_DefaultName, List<KeyValuePair<Component, JsonElement>> a_Pending)
        {
            JsonElement value;
            string name = a_Element.TryGetProperty("name", out value) ? value.GetString() : a_DefaultName;
            GameObject go = new GameObject(name, true);
            Resources.AddAsset(go);
            if (a_Parent != null)
                go.transform.SetParent(a_Parent, false);
            foreach (JsonProperty property in a_Element.EnumerateObject())
            {
                switch (property.Name)
                {
                    case "name":
                    case "children":
                        break;
                    case "active": go.SetActive(property.Value.GetBoolean()); break;
                    case "layer": go.layer = property.Value.GetInt32(); break;
                    case "tag": go.tag = property.Value.GetString(); break;
                    case "position": go.transform.localPosition = (Vector3)ReadValue(property.Value, typeof(Vector3), null); break;
                    case "rotation": go.transform.localRotation = (Quaternion)ReadValue(property.Value, typeof(Quaternion), null); break;
                    case "components":
                        foreach (JsonElement component in property.Value.EnumerateArray())
                        {
                            a_Pending.Add(new KeyValuePair<Component, JsonElement>(Engine.CreateComponent(TypeOf(component), go), component));
                        }
                        break;
                    default: throw new InvalidDataException("unknown key '" + property.Name + "' on GameObject '" + name + "'");
                }
            }
            if (a_Element.TryGetProperty("children", out value))
                foreach (JsonElement child in value.EnumerateArray())
                    BuildGameObject(child, go.transform, "GameObject", a_Pending);
            return go;
        }

        static Type TypeOf(JsonElement a_Element)
        {
            JsonElement typeName;
            if (!a_Element.TryGetProperty("type", out typeName))
                throw new InvalidDataException("no \"type\"");
            Type type = Engine.FindType(typeName.GetString());
            if (type == null)
                throw new InvalidDataException("unknown type '" + typeName.GetString() + "'");
            return type;
        }

        static void FillFields(object a_Target, JsonElement a_Element, Context a_Context, params string[] a_Skip)
        {
            foreach (JsonProperty property in a_Element.EnumerateObject())
            {
                if (Array.IndexOf(a_Skip, property.Name) >= 0)
                    continue;
                FieldInfo field = Serialization.FindField(a_Target.GetType(), property.Name);
                // Unity drops a saved value whose field no longer exists and loads the rest, while
                // this reader stops the whole load with an error.
                if (field == null)
                    throw new InvalidDataException("unknown field '" + property.Name + "' on " + a_Target.GetType().Name);
                field.SetValue(a_Target, ReadValue(property.Value, field.FieldType, a_Context));
            }
        }

        static object ReadValue(JsonElement a_Element, Type a_Type, Context a_Context)
        {
            if (typeof(Object).IsAssignableFrom(a_Type))
                return ReadReference(a_Element, a_Type, a_Context);
            if (a_Type == typeof(string))
                return a_Element.GetString();
            if (a_Type == typeof(bool))
                return a_Element.GetBoolean();
            // Unity stores an enum field as its integer value, while this reader needs the
            // member's name as a string.
            if (a_Type.IsEnum)
                return Enum.Parse(a_Type, a_Element.GetString());
            if (a_Type.IsPrimitive)
                return Convert.ChangeType(a_Element.GetDouble(), a_Type);
            if (a_Type.IsArray)
            {
                Type elementType = a_Type.GetElementType();
                Array array = Array.CreateInstance(elementType, a_Element.GetArrayLength());
                int i = 0;
                foreach (JsonElement item in a_Element.EnumerateArray())
                    array.SetValue(ReadValue(item, elementType, a_Context), i++);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(a_Type))
            {
                IList list = (IList)Activator.CreateInstance(a_Type);
                Type elementType = a_Type.GetGenericArguments()[0];
                foreach (JsonElement item in a_Element.EnumerateArray())
                    list.Add(ReadValue(item, elementType, a_Context));
                return list;
            }
            object instance = Serialization.NewInstance(a_Type);
            FillFields(instance, a_Element, a_Context);
            return instance;
        }

        static Object ReadReference(JsonElement a_Element, Type a_Type, Context a_Context)
        {
            if (a_Element.ValueKind == JsonValueKind.Object)
            {
                JsonElement path;
                if (!a_Element.TryGetProperty("asset", out path))
                    throw new InvalidDataException("a reference is a path in the prefab or {\"asset\": path}");
                Object asset = a_Context.m_Resolver(path.GetString(), a_Type);
                if (asset == null)
                    throw new InvalidDataException("no asset '" + path.GetString() + "' of type " + a_Type.Name);
                return asset;
            }
            if (a_Context.m_Root == null)
                throw new InvalidDataException("a path reference outside a prefab");
            string relative = a_Element.GetString();
            Transform target = relative.Length == 0 ? a_Context.m_Root.transform : a_Context.m_Root.transform.Find(relative);
            if (target == null)
                throw new InvalidDataException("no GameObject at '" + relative + "'");
            if (a_Type == typeof(GameObject) || a_Type == typeof(Object))
                return target.gameObject;
            Component c = target.gameObject.GetComponent(a_Type);
            if (c == null)
                throw new InvalidDataException("no " + a_Type.Name + " on '" + relative + "'");
            return c;
        }
    }
}
