/*
 * Maps keyboard keys to axis values. Each binding names an axis, a key, the value to send while
 * the key is held and the value that means released. Several bindings may share an axis, as the
 * Reset defaults do with positive and negative keys; ClaimAxis then warns about the repeated names
 * and keeps one entry each. Every frame Update reads the axis value back from the input manager to
 * decide what to send.
 */
using UnityEngine;

public class MInputDevice_Standalone : MInputDeviceBase
{
    /// <summary>
    /// The shorter constructors default axisValue to 1 and zeroValue to 0.
    /// </summary>
    [System.Serializable]
    private class KeyAxisPair
    {
        public KeyCode keyCode;
        public string axisName;
        public float axisValue;
        public float zeroValue;

        public KeyAxisPair(string axisName, KeyCode keyCode)
        {
            SetValues(axisName, keyCode, 1, 0);
        }

        public KeyAxisPair(string axisName, KeyCode keyCode, float axisValue)
        {
            SetValues(axisName, keyCode, axisValue, 0);
        }

        public KeyAxisPair(string axisName, KeyCode keyCode, float axisValue, float zeroValue)
        {
            SetValues(axisName, keyCode, axisValue, zeroValue);
        }

        void SetValues(string axisName, KeyCode keyCode, float axisValue, float zeroValue)
        {
            this.keyCode = keyCode;
            this.axisName = axisName;
            this.axisValue = axisValue;
            this.zeroValue = zeroValue;
        }
    }

    [Header("Axis Names & Keys:")]
    [SerializeField] private KeyAxisPair[] keyBindings;

    protected override void Awake()
    {
        base.Awake();

        foreach (KeyAxisPair axis in keyBindings)
        {
            ClaimAxis(axis.axisName);
        }
    }

    /// <summary>
    /// Unity calls this when the component is added or reset in the editor. It replaces any
    /// bindings with a default layout.
    /// </summary>
    private void Reset()
    {
        keyBindings = new KeyAxisPair[]
        {
            new KeyAxisPair("horizontal", KeyCode.D),
            new KeyAxisPair("horizontal", KeyCode.A, -1),
            new KeyAxisPair("deep", KeyCode.W),
            new KeyAxisPair("deep", KeyCode.S, -1),
            new KeyAxisPair("jump", KeyCode.Space),
            new KeyAxisPair("vertical", KeyCode.LeftShift),
            new KeyAxisPair("vertical", KeyCode.LeftControl, -1),
            new KeyAxisPair("yaw", KeyCode.Keypad6),
            new KeyAxisPair("yaw", KeyCode.Keypad4, -1),
            new KeyAxisPair("roll", KeyCode.Keypad7),
            new KeyAxisPair("roll", KeyCode.Keypad9, -1),
            new KeyAxisPair("pitch", KeyCode.Keypad8),
            new KeyAxisPair("pitch", KeyCode.Keypad5, -1)
        };
    }

    void Update()
    {
        foreach (KeyAxisPair axis in keyBindings)
        {
            // Another binding on the same axis may already have set the current value earlier in
            // this loop.
            float dev = inputManager.GetAxis(axis.axisName);

            if (Input.GetKey(axis.keyCode))
            {
                // If a different binding holds the axis at its own non-zero value, the axis is
                // neutralised. For example, with D (1) and A (-1) both held, D writes 1, then A
                // sees 1 and writes 0. On the next frame D sees 0 and writes 1 again, so each
                // frame ends at 0.
                if ((dev != axis.axisValue) && (dev != axis.zeroValue))
                {
                    SetAxisValue(axis.axisName, axis.zeroValue);
                }
                else
                {
                    SetAxisValue(axis.axisName, axis.axisValue);
                }
            }
            else
            {
                // On release the binding resets the axis only if it still holds this binding's
                // value. Releasing A therefore leaves a held D at 1.
                if (dev == axis.axisValue)
                {
                    SetAxisValue(axis.axisName, axis.zeroValue);
                }
            }
        }
    }
}
