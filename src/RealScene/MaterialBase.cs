/*
 * The base for a material on a scene object. Init casts the material to optional temperature,
 * combustible and frozen interfaces. Update runs a temperature step before subclass logic. Each
 * step decays the temperature toward zero, burns above the burn threshold (melting any frozen
 * state), freezes below the freeze threshold (extinguishing any fire), clamps to the configured
 * range and reports the result. The material also keeps a list of attached elements without
 * duplicates and sets each removed element's destroy flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RealScene
{
    public class MaterialBase : ChemicalElementBase, IMovable
    {
        protected ITemperature m_temperature;
        protected ICombustible m_combustible;
        protected IFrozen m_frozen;
        public Collider collider { get; set; }
        public List<ElementBase> AttachElements { get; private set; } = new List<ElementBase>();

        public MaterialContainer Container { get; set; }

        public bool IsGenerateElement { get; set; }

        public bool IsMovable { get; set; }

        public Action<ElementBase> OnAttachElement { get; set; }

        public Action<TriggerState, Wind> OnMove { get; set; }

        public Action<Fire> OnBurn { get; set; }

        public Action OnExtinguish { get; set; }

        public Action<Electricity> OnConductElectricity { get; set; }

        public Action<float> OnTemperature { get; set; }

        public Action<Poison> OnPoison { get; set; }

        public Action OnFrozen { get; set; }

        public Action OnMelt { get; set; }

        public void Init()
        {
            // Init must run before Update; otherwise these fields stay null and the temperature
            // step is skipped.
            m_temperature = this as ITemperature;
            m_combustible = this as ICombustible;
            m_frozen = this as IFrozen;
            OnInit();
        }

        public void Update()
        {
            updateTemperature();
            OnUpdate();
        }

        protected virtual void OnInit() { }

        protected virtual void OnUpdate() { }

        private void updateTemperature()
        {
            if (m_temperature == null)
                return;
            //温度回落
            float temp = TSingleton<ChemicalSystem>.Instance.Config.TemperatureDownFactor * Time.deltaTime * Mathf.Sign(m_temperature.Temperature) * -1;
            // A decay step that would overshoot zero snaps to 0. For example, 0.3 with a step of
            // -0.5 becomes 0, while 5 becomes 4.5. At exactly 0, Mathf.Sign gives 1, so the value
            // stays 0.
            if (Mathf.Abs(m_temperature.Temperature) - Mathf.Abs(temp) < 0)
                m_temperature.Temperature = 0;
            else
                m_temperature.Temperature += temp;
            //判断燃烧
            float burnThreshold = TSingleton<ChemicalSystem>.Instance.Config.BurnThreshold;
            // Burning starts only while the material is not already burned, with no source fire
            // passed.
            if (m_combustible != null && !m_combustible.IsBurned && m_temperature.Temperature > burnThreshold)
            {
                m_combustible.Burn(null);
                if (m_frozen != null && m_frozen.IsFrozen)
                    m_frozen.Melt();
            }
            //判断冰冻
            if (m_frozen != null && m_temperature.Temperature < TSingleton<ChemicalSystem>.Instance.Config.FrozenThreshold)
            {
                // Frozen is called on every update while below the threshold, not just when the
                // threshold is crossed.
                m_frozen.Frozen();
                if (m_combustible != null && m_combustible.IsBurned)
                    m_combustible.Extinguish();
            }
            //最终修正
            Vector2 range = TSingleton<ChemicalSystem>.Instance.Config.TemperatureRange;
            // Clamping comes after the checks, so the thresholds see the unclamped value.
            m_temperature.Temperature = Mathf.Clamp(m_temperature.Temperature, range.x, range.y);
            OnTemperature?.Invoke(m_temperature.Temperature);
        }

        public void Move(TriggerState triggerState, Wind wind)
        {
            if (!IsMovable)
                return;
            OnMove?.Invoke(triggerState, wind);
        }

        public void AddAttachElement(ElementBase element)
        {
            // A duplicate is ignored and OnAttachElement is not raised.
            if (AttachElements.Contains(element))
                return;
            AttachElements.Add(element);
            OnAttachElement?.Invoke(element);
        }

        public void RemoveAttachElement(ElementBase element)
        {
            AttachElements.Remove(element);
            // The destroy flag is set even when the element was not in the list.
            element.destroyFlag = true;
        }

        public void RemoveAllAttachElement()
        {
            // Iterates a copy, so OnDestroy handlers fired by the flag can change the list without
            // breaking the loop.
            foreach (var element in AttachElements.ToArray())
            {
                element.destroyFlag = true;
            }
            AttachElements.Clear();
        }

        public void Reset()
        {
            RemoveAllAttachElement();
            if (m_temperature != null)
                m_temperature.Temperature = 0;
        }
    }
}
