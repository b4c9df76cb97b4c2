/*
 * A singleton factory for elements and materials. It maps each element and material enum value to
 * a concrete type and builds instances by reflection. The constructor fills both maps and then
 * loads record 1 of the chemical system config table into Config, which materials read for their
 * temperature rules. CreateElement and CreateMaterial each build a GameObject at the centre of the
 * given bounds, add a box collider sized to those bounds, and add a container that generates the
 * element or material. AttachElement builds on CreateElement: it places the new element under a
 * material's container and registers it in that material's attached list.
 */
using RealScene.Level;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RealScene
{
    public class ChemicalSystem : TSingleton<ChemicalSystem>
    {
        private Dictionary<ElementType, Type> ElementMap;
        private Dictionary<MaterialType, Type> MaterialMap;

        public ChemicalSystemConfig Config { get; private set; }

        private ChemicalSystem()
        {
            ElementMap = new Dictionary<ElementType, Type>()
            {
                { ElementType.Empty, typeof(Empty) },
                { ElementType.Fire, typeof(Fire) },
                { ElementType.Water, typeof(Water) },
                { ElementType.Electricity, typeof(Electricity) },
                { ElementType.Ice , typeof(Ice) },
                { ElementType.Poison , typeof(Poison) },
                { ElementType.Wind, typeof(Wind) },
            };

            MaterialMap = new Dictionary<MaterialType, Type>()
            {
                { MaterialType.Biological, typeof(Biological) },
                { MaterialType.Metal, typeof(Metal) },
                { MaterialType.Wood, typeof(Wood) },
            };

            Init();
        }


        private void Init()
        {
            Config = CfgManager.Instance.GetTable<ChemicalSystemConfigTable>().GetRecord(1);
        }

        public ElementBase GetElement(ElementType type)
        {
            // Enum values missing from the map give null. The cast with as also gives null if the
            // mapped type is not an ElementBase.
            if (!ElementMap.TryGetValue(type, out Type t))
                return null;
            return Activator.CreateInstance(t) as ElementBase;
        }

        public MaterialBase GetMaterial(MaterialType type)
        {
            if (!MaterialMap.TryGetValue(type, out Type t))
                return null;
            return Activator.CreateInstance(t) as MaterialBase;
        }

        public void CreateExplosion(ElementBase element)
        {
        }

        public ElementBase CreateElement(ElementType elementType, Bounds bounds,Transform parent=null)
        {
            GameObject obj = new GameObject(elementType.ToString());
            // The parent is set before the position, and the position is assigned in world space,
            // so the object lands on the bounds' centre whatever the parent.
            if (parent!=null)
            {
                obj.transform.SetParent(parent);
            }
            obj.transform.position = bounds.center;
            var collider = obj.AddComponent<BoxCollider>();
            collider.size = bounds.size; //修正碰撞盒大小

            var container = obj.AddComponent<ElementContainer>();
            container.SetElementType(elementType); //生成元素
            return container.Element;
        }

        public ElementBase AttachElement(ElementType elementType,MaterialBase material)
        {
            // A material that does not generate elements still gets an attached element object,
            // but of the Empty type.
            if (! material.IsGenerateElement)
            {
                elementType = ElementType.Empty;
            }
            // The element takes the material collider's world bounds and becomes a child of the
            // material's container, so material.collider and material.Container must both be set.
            ElementBase element = CreateElement(elementType, material.collider.bounds, material.Container.transform);
            material.AddAttachElement(element);
            return element;
        }

        /// <summary>
        /// Mirrors CreateElement, except that it returns the container itself rather than its
        /// generated material.
        /// </summary>
        public MaterialContainer CreateMaterial(MaterialType materialType, Bounds bounds, Transform parent = null)
        {
            GameObject obj = new GameObject(materialType.ToString());
            if (parent != null)
            {
                obj.transform.SetParent(parent);
            }
            obj.transform.position = bounds.center;
            var collider = obj.AddComponent<BoxCollider>();
            collider.size = bounds.size; //修正碰撞盒大小

            var container = obj.AddComponent<MaterialContainer>();
            container.SetMaterialType(materialType); //生成材质

            return container;
        }
    }
}
