// Stand-in for the Input System's action maps and .inputactions asset : named maps of actions, found by "map/action", enabled together.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace UnityEngine.InputSystem
{
    public partial interface IInputActionCollection : IEnumerable<InputAction>
    {
    }

    public partial interface IInputActionCollection2 : IInputActionCollection
    {
    }

    public partial class InputActionMap : IInputActionCollection2
    {
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public IReadOnlyList<InputAction> actions => m_Actions;

        // Host: builds the map (Unity's InputActionSetupExtensions.AddAction).
        public InputAction AddAction(string name)
        {
            // Unlike Unity's AddAction, which throws for an empty or duplicate name, this adds
            // every name it is given. A second action with the same name is kept, and FindAction
            // returns the first one.
            var action = new InputAction(name) { actionMap = this };
            m_Actions.Add(action);
            return action;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            // Only names are compared, case-insensitively, while Unity's FindAction also matches
            // an action's ID.
            InputAction found = m_Actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionNameOrId + "' in map '" + name + "'");
            }
            return found;
        }

        public void Enable()
        {
            m_Actions.ForEach(a => a.Enable());
        }

        public void Disable()
        {
            m_Actions.ForEach(a => a.Disable());
        }

        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class InputActionAsset : ScriptableObject, IInputActionCollection2
    {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();

        // Host: builds the asset (Unity's InputActionSetupExtensions.AddActionMap).
        public InputActionMap AddActionMap(string name)
        {
            // There is no duplicate-name check here either, so two maps may share a name, and
            // FindActionMap returns the first.
            var map = new InputActionMap(name) { asset = this };
            m_Maps.Add(map);
            return map;
        }

        // Reads the maps and actions of a .inputactions JSON text: {"name", "maps":[{"name", "actions":[{"name"}]}]}.
        public static InputActionAsset FromJson(string json)
        {
            // Only the names of maps and actions are read. The IDs, action types, bindings and
            // control schemes that Unity's FromJson also loads are skipped, so actions here fire
            // only through Press and Release.
            var asset = CreateInstance<InputActionAsset>();
            JObject root = JObject.Parse(json);
            asset.name = (string)root["name"] ?? "";
            foreach (JToken map in root["maps"] ?? new JArray())
            {
                InputActionMap m = asset.AddActionMap((string)map["name"]);
                foreach (JToken action in map["actions"] ?? new JArray())
                {
                    m.AddAction((string)action["name"]);
                }
            }
            return asset;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            InputActionMap found = m_Maps.Find(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action map '" + nameOrId + "' in '" + name + "'");
            }
            return found;
        }

        // "map/action", or the first action of that name in any map.
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = null;
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0)
            {
                found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            }
            else
            {
                foreach (InputActionMap map in m_Maps)
                {
                    found = found ?? map.FindAction(actionNameOrId);
                }
            }
            if (found == null && throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionNameOrId + "' in '" + name + "'");
            }
            return found;
        }

        public void Enable()
        {
            m_Maps.ForEach(m => m.Enable());
        }

        public void Disable()
        {
            m_Maps.ForEach(m => m.Disable());
        }

        // A separate copy with the same maps and actions, as PlayerInput makes for each further player.
        internal InputActionAsset Copy()
        {
            var copy = CreateInstance<InputActionAsset>();
            copy.name = name;
            foreach (InputActionMap map in m_Maps)
            {
                InputActionMap m = copy.AddActionMap(map.name);
                foreach (InputAction action in map.actions)
                {
                    m.AddAction(action.name);
                }
            }
            return copy;
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            foreach (InputActionMap map in m_Maps)
            {
                foreach (InputAction action in map.actions)
                {
                    yield return action;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
