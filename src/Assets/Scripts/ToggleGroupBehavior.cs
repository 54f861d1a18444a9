/*
 * Maps toggles in a ToggleGroup to string values, keeps the selected value, and raises
 * onValueChanged when a toggle turns on. AddToggleToGroup fills the lists that Awake or Reset
 * creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class ToggleGroupBehavior : MonoBehaviour
{
	[Serializable]
	public class MyStringEvent : UnityEvent<string>
	{
	}

	private ToggleGroup group;

	private List<Toggle> lstToggles;

	private List<string> lstValues;

	/// <summary>
	/// While SetValue flips toggles, busy is set, so ToggleChanged ignores the calls and raises no
	/// event.
	/// </summary>
	private bool busy;

	private string value_ = string.Empty;

	public MyStringEvent onValueChanged = new MyStringEvent();

	public string value
	{
		get
		{
			return value_;
		}
		set
		{
			SetValue(value);
		}
	}

	private void Awake()
	{
		if (lstValues == null || lstToggles == null)
		{
			CreateLists();
		}
	}

	private void Reset()
	{
		CreateLists();
	}

	private void CreateLists()
	{
		if (onValueChanged == null) onValueChanged = new MyStringEvent();
		group = GetComponent<ToggleGroup>();
		lstToggles = new List<Toggle>();
		lstValues = new List<string>();
		value_ = string.Empty;
	}

	public void AddToggleToGroup(Toggle toggle, string value)
	{
		toggle.group = group;
		toggle.onValueChanged.AddListener(ToggleChanged);
		lstValues.Add(value);
		lstToggles.Add(toggle);
	}

	private void ToggleChanged(bool value)
	{
		// Acts only when a toggle turns on. The first toggle found on supplies the value, and the
		// event fires even if that value is unchanged.
		if (!busy && value)
		{
			for (int i = 0; i < lstToggles.Count; i++)
			{
				if (lstToggles[i].isOn)
				{
					value_ = lstValues[i];
					break;
				}
			}
			onValueChanged.Invoke(value_);
		}
	}

	private void SetValue(string value)
	{
		busy = true;
		for (int i = 0; i < lstToggles.Count; i++)
		{
			// A value matching no entry turns every toggle off, yet value_ is still set to it.
			lstToggles[i].isOn = (lstValues[i] == value);
		}
		busy = false;
		value_ = value;
	}
}
