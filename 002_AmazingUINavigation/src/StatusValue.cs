using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A value built from a base and keyed modifiers, clamped to the minimum and maximum.
/// </summary>
[System.Serializable]
public class StatusValue
{
    /// <summary>
    /// The modifiers to apply to the value with their unique ID.
    /// </summary>
    public Dictionary<string, Modifier> modifiers = new Dictionary<string, Modifier>();

    /// <summary>
    /// The minimum base value.
    /// </summary>
    public float minimumValue;

    /// <summary>
    /// The maximum base value.
    /// </summary>
    public float maximumValue;

    /// <summary>
    /// The value of the status.
    /// </summary>
    public float Value { get; private set; }

    /// <summary>
    /// The initial value for the status.
    /// </summary>
    public float baseValue;

    public class Modifier
    {
        public float value;
        public StackMode stackMode;

        public Modifier(float value, StackMode stackMode) {
            this.value = value;
            this.stackMode = stackMode;
        }
    }
    public StatusValue(float baseValue, float minimumValue, float maximumValue) {
        this.baseValue = baseValue;
        this.minimumValue = minimumValue;
        this.maximumValue = maximumValue;
        // Value is valid right after construction, without calling GetValue.
        this.UpdateValue();
    }
    

    /// <param name="value">The value to add.</param>
    /// <param name="stackMode">The stack mode for the modifier.</param>
    /// <returns>The unique ID for the modifier.</returns>
    public string AddModifier(float value, StackMode stackMode) {
        Modifier modifier = new Modifier(value, stackMode);

        // GUID keys keep equal modifiers from colliding; callers must keep the returned key to
        // remove one later.
        var uniqueID = UniqueIDsManager.GetUniqueID();

        this.modifiers.Add(uniqueID, modifier);

        this.UpdateValue();

        return uniqueID;
    }

    /// <param name="key">The unique ID of the modifier to remove.</param>
    public void RemoveModifier(string key) {
        // An unknown key is ignored.
        if (!this.modifiers.ContainsKey(key)) {
            return;
        }

        this.modifiers.Remove(key);
        this.UpdateValue();
    }

    /// <summary>
    /// Get the value of the status.
    /// </summary>
    /// <returns>The value of the status.</returns>
    public float GetValue() {
        // Recomputes every call, so changes to the public base, minimum or maximum are picked up.
        this.UpdateValue();

        return this.Value;
    }

    /// <summary>
    /// Updates the value of the status based on modifiers.
    /// </summary>
    public void UpdateValue() {
        // Reset the value so we don't double.
        this.Value = this.baseValue;

        // With no modifiers the base value is returned unclamped. Clamping follows each modifier,
        // so order matters: with base 10 and max 12, +5 then ×0.5 gives 6, but ×0.5 then +5 gives
        // 10.
        foreach(Modifier modifier in this.modifiers.Values) {
            // Process each maodofier based on the stack mode.
            switch(modifier.stackMode) {
                case StackMode.Additive:
                    this.Value += modifier.value;
                    break;
                case StackMode.Multiplicative:
                    this.Value *= modifier.value;
                    break;
            }
            // Ensure the value isn't greated than the maximum value.
            this.Value = Mathf.Clamp(this.Value, this.minimumValue, this.maximumValue);
        }
    }

    public bool HasBuff() {
        foreach(Modifier modifier in this.modifiers.Values) {
            // A multiplier of exactly 1 or an addition of 0 counts as neither buff nor debuff.
            if(modifier.stackMode == StackMode.Additive && modifier.value > 0) {
                return true;
            }
            else if(modifier.stackMode == StackMode.Multiplicative && modifier.value > 1)
            {
                return true;
            }
        }
        return false;
    }
    
    public bool HasDebuff() {
        foreach(Modifier modifier in this.modifiers.Values) {
            if(modifier.stackMode == StackMode.Additive && modifier.value < 0) {
                return true;
            }
            else if(modifier.stackMode == StackMode.Multiplicative && modifier.value < 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 
    /// Deletes all of the modifiers
    /// 
    /// Resets the status value to the base value
    /// 
    /// </summary>
    public void ResetValue()
    {
        this.modifiers.Clear();
        // Sets Value directly; GetValue would give the same result.
        this.Value = this.baseValue;
    }

    public object Clone() {
        var clone = (StatusValue)this.MemberwiseClone();
        // The dictionary is copied but the Modifier objects are shared, so editing one changes
        // both.
        clone.modifiers = new Dictionary<string, Modifier>(this.modifiers);
        return clone;
    }
}
