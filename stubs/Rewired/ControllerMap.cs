// Stand-in for Rewired's controller maps: which key gives which action, and the rebinding the
// options screen does. Plain data; no device is read.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// A keyboard map: its element maps (each a key bound to an action, with the pole it gives an
    /// axis), in the order the input manager settings list them.
    /// </summary>
    public sealed class ControllerMap
    {
        private readonly List<ActionElementMap> _elementMaps = new List<ActionElementMap>();

        internal ControllerMap(IEnumerable<(int actionId, KeyCode key, Pole pole)> keys)
        {
            foreach ((int actionId, KeyCode key, Pole pole) in keys)
            {
                _elementMaps.Add(new ActionElementMap(_elementMaps.Count, actionId, key, pole, AxisRange.Full));
            }
        }

        /// <summary>
        /// Every key of a keyboard is a button, so this counts all the element maps.
        /// </summary>
        public int buttonMapCount
        {
            get { return _elementMaps.Count; }
        }

        public ActionElementMap[] GetElementMapsWithAction(int actionId)
        {
            return _elementMaps.Where(x => x.actionId == actionId).ToArray();
        }

        /// <summary>
        /// Binds the assignment's key to its action: the element map with the assignment's
        /// elementMapId takes the new key, action, pole and range; with no such map a new one is
        /// added. Returns true (the binding is made).
        /// </summary>
        public bool ReplaceOrCreateElementMap(ElementAssignment assignment)
        {
            ActionElementMap elementMap = _elementMaps.FirstOrDefault(x => x.id == assignment.elementMapId);
            if (elementMap == null)
            {
                elementMap = new ActionElementMap(_elementMaps.Max(x => x.id) + 1, assignment.actionId, assignment.keyboardKey, assignment.axisContribution, assignment.axisRange);
                _elementMaps.Add(elementMap);
            }
            else
            {
                elementMap.actionId = assignment.actionId;
                elementMap.keyCode = assignment.keyboardKey;
                elementMap.axisContribution = assignment.axisContribution;
                elementMap.axisRange = assignment.axisRange;
            }
            return true;
        }
    }

    /// <summary>
    /// A key bound to an action.
    /// </summary>
    public sealed class ActionElementMap
    {
        internal ActionElementMap(int id, int actionId, KeyCode keyCode, Pole axisContribution, AxisRange axisRange)
        {
            this.id = id;
            this.actionId = actionId;
            this.keyCode = keyCode;
            this.axisContribution = axisContribution;
            this.axisRange = axisRange;
        }

        public int id { get; }
        public int actionId { get; internal set; }
        public KeyCode keyCode { get; internal set; }
        public Pole axisContribution { get; internal set; }
        public AxisRange axisRange { get; internal set; }
    }

    /// <summary>
    /// A new binding for ReplaceOrCreateElementMap. The controller, element and modifier arguments
    /// are not kept: a keyboard map here binds plain keys, each a button element.
    /// </summary>
    public struct ElementAssignment
    {
        public KeyCode keyboardKey;
        public int actionId;
        public Pole axisContribution;
        public AxisRange axisRange;
        public int elementMapId;

        public ElementAssignment(ControllerType type, ControllerElementType elementType, int elementIdentifierId, AxisRange axisRange, KeyCode keyboardKey, ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution, bool invert, int elementMapId)
        {
            this.keyboardKey = keyboardKey;
            this.actionId = actionId;
            this.axisContribution = axisContribution;
            this.axisRange = axisRange;
            this.elementMapId = elementMapId;
        }
    }

    public enum ControllerType
    {
        Keyboard
    }

    public enum ControllerElementType
    {
        Button
    }

    public enum ModifierKeyFlags
    {
        None
    }

    /// <summary>
    /// Which part of an axis an element gives: here always the whole.
    /// </summary>
    public enum AxisRange
    {
        Full
    }

    /// <summary>
    /// The direction a key moves an axis.
    /// </summary>
    public enum Pole
    {
        Positive,
        Negative
    }
}
