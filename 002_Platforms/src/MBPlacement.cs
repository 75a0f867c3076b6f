/*
 * Restores the on-screen layout of mobile controls under this object from positions and scales
 * saved by MBMovement, and can reset them to the scene's layout. Awake records each control's
 * scene placement as its default. OnEnable then applies saved values through RefreshPlacement,
 * falling back to those defaults. All three passes skip "Touch", "Pause" and "MobileItemSlot…"
 * children and descend one level into the "One Player Controls" and "Two Player Controls" groups,
 * so the filter must stay identical in each pass.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MBPlacement : MonoBehaviour
{
	/// <summary>
	/// Size holds the localScale to apply, not a width and height.
	/// </summary>
	public class Placement
	{
		public Vector2 Position;

		public Vector2 Size;

		public Placement(Vector2 Pos, Vector2 Siz)
		{
			Position = Pos;
			Size = Siz;
		}
	}

	private Dictionary<string, Placement> DefaultPositions = new Dictionary<string, Placement>();

	/// <summary>
	/// Awake runs before OnEnable on the same object, so these defaults come from the scene layout
	/// before RefreshPlacement overwrites it. Dictionary.Add throws if two recorded controls share
	/// a name.
	/// </summary>
	private void Awake()
	{
		RectTransform[] children = GetChildren(base.transform);
		foreach (RectTransform child in children)
		{
			if (!(child.name == "Touch") && !(child.name == "Pause") && !child.name.StartsWith("MobileItemSlot"))
			{
				// The group containers themselves are neither recorded nor moved; only their
				// direct children are.
				if (child.name == "One Player Controls" || child.name == "Two Player Controls")
				{
					RectTransform[] grandchildren = GetChildren(child);
					foreach (RectTransform grandchild in grandchildren)
					{
						DefaultPositions.Add(grandchild.name, new Placement(grandchild.anchoredPosition, grandchild.localScale));
					}
				}
				else
				{
					DefaultPositions.Add(child.name, new Placement(child.anchoredPosition, child.localScale));
				}
			}
		}
	}

	/// <summary>
	/// Returns only direct children, in hierarchy order, each as its RectTransform.
	/// </summary>
	private RectTransform[] GetChildren(Transform parent)
	{
		RectTransform[] children = new RectTransform[parent.childCount];
		for (int i = 0; i < children.Length; i++)
		{
			children[i] = parent.GetChild(i).GetComponent<RectTransform>();
		}
		return children;
	}

	public Placement GetSizeAndPosition(string ObjectName)
	{
		// With no saved key, the control uses the default recorded in Awake.
		if (!Settings.HasKey("MobileC_" + ObjectName))
		{
			return GetDefault(ObjectName);
		}
		// A value missing '|' or ',' raises an index error, and a malformed number raises a format
		// error. Both are logged, and the default is returned instead.
		try
		{
			string[] parts = Settings.GetString("MobileC_" + ObjectName, "").Split('|');
			string[] positionParts = parts[0].Split(',');
			float[] position = new float[2]
			{
				float.Parse(positionParts[0], NumberStyles.Float, CultureInfo.InvariantCulture),
				float.Parse(positionParts[1], NumberStyles.Float, CultureInfo.InvariantCulture)
			};
			string[] sizeParts = parts[1].Split(',');
			float[] size = new float[2]
			{
				float.Parse(sizeParts[0], NumberStyles.Float, CultureInfo.InvariantCulture),
				float.Parse(sizeParts[1], NumberStyles.Float, CultureInfo.InvariantCulture)
			};
			return new Placement(new Vector2(position[0], position[1]), new Vector2(size[0], size[1]));
		}
		catch (Exception exception)
		{
			Debug.LogException(exception);
			Debug.LogError("Unable to get position for " + ObjectName + " returning default");
			return GetDefault(ObjectName);
		}
	}

	public Placement GetDefault(string ObjectName)
	{
		if (!DefaultPositions.ContainsKey(ObjectName))
		{
			// A name that was not recorded in Awake gets zero position and zero scale.
			return new Placement(Vector2.zero, Vector2.zero);
		}
		return DefaultPositions[ObjectName];
	}

	private void OnEnable()
	{
		RefreshPlacement();
	}

	public void RefreshPlacement()
	{
		RectTransform[] children = GetChildren(base.transform);
		foreach (RectTransform child in children)
		{
			if (!(child.name == "Touch") && !(child.name == "Pause") && !child.name.StartsWith("MobileItemSlot"))
			{
				if (child.name == "One Player Controls" || child.name == "Two Player Controls")
				{
					RectTransform[] grandchildren = GetChildren(child);
					foreach (RectTransform grandchild in grandchildren)
					{
						Placement sizeAndPosition = GetSizeAndPosition(grandchild.name);
						grandchild.anchoredPosition = sizeAndPosition.Position;
						grandchild.localScale = sizeAndPosition.Size;
					}
				}
				else
				{
					Placement sizeAndPosition = GetSizeAndPosition(child.name);
					child.anchoredPosition = sizeAndPosition.Position;
					child.localScale = sizeAndPosition.Size;
				}
			}
		}
	}

	public void DefaultPlacement()
	{
		RectTransform[] children = GetChildren(base.transform);
		foreach (RectTransform child in children)
		{
			if (!(child.name == "Touch") && !(child.name == "Pause") && !child.name.StartsWith("MobileItemSlot"))
			{
				if (child.name == "One Player Controls" || child.name == "Two Player Controls")
				{
					RectTransform[] grandchildren = GetChildren(child);
					foreach (RectTransform grandchild in grandchildren)
					{
						Placement placement = GetDefault(grandchild.name);
						grandchild.anchoredPosition = placement.Position;
						grandchild.localScale = placement.Size;
						// Removing the saved key means later RefreshPlacement calls also fall back
						// to the defaults.
						Settings.DeleteKey("MobileC_" + grandchild.name);
					}
				}
				else
				{
					Placement placement = GetDefault(child.name);
					child.anchoredPosition = placement.Position;
					child.localScale = placement.Size;
					Settings.DeleteKey("MobileC_" + child.name);
				}
			}
		}
	}
}
