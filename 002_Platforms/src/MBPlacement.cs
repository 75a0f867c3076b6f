using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MBPlacement : MonoBehaviour
{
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

	private void Awake()
	{
		RectTransform[] children = GetChildren(base.transform);
		foreach (RectTransform rectTransform in children)
		{
			if (!(rectTransform.name == "Touch") && !(rectTransform.name == "Pause") && !rectTransform.name.StartsWith("MobileItemSlot"))
			{
				if (rectTransform.name == "One Player Controls" || rectTransform.name == "Two Player Controls")
				{
					RectTransform[] children2 = GetChildren(rectTransform);
					foreach (RectTransform rectTransform2 in children2)
					{
						DefaultPositions.Add(rectTransform2.name, new Placement(rectTransform2.anchoredPosition, rectTransform2.localScale));
					}
				}
				else
				{
					DefaultPositions.Add(rectTransform.name, new Placement(rectTransform.anchoredPosition, rectTransform.localScale));
				}
			}
		}
	}

	private RectTransform[] GetChildren(Transform o)
	{
		RectTransform[] array = new RectTransform[o.childCount];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = o.GetChild(i).GetComponent<RectTransform>();
		}
		return array;
	}

	public Placement GetSizeAndPosition(string ObjectName)
	{
		if (!Settings.HasKey("MobileC_" + ObjectName))
		{
			return GetDefault(ObjectName);
		}
		try
		{
			string[] array = Settings.GetString("MobileC_" + ObjectName, "").Split('|');
			string[] array2 = array[0].Split(',');
			float[] array3 = new float[2]
			{
				float.Parse(array2[0], NumberStyles.Float, CultureInfo.InvariantCulture),
				float.Parse(array2[1], NumberStyles.Float, CultureInfo.InvariantCulture)
			};
			string[] array4 = array[1].Split(',');
			float[] array5 = new float[2]
			{
				float.Parse(array4[0], NumberStyles.Float, CultureInfo.InvariantCulture),
				float.Parse(array4[1], NumberStyles.Float, CultureInfo.InvariantCulture)
			};
			return new Placement(new Vector2(array3[0], array3[1]), new Vector2(array5[0], array5[1]));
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
		foreach (RectTransform rectTransform in children)
		{
			if (!(rectTransform.name == "Touch") && !(rectTransform.name == "Pause") && !rectTransform.name.StartsWith("MobileItemSlot"))
			{
				if (rectTransform.name == "One Player Controls" || rectTransform.name == "Two Player Controls")
				{
					RectTransform[] children2 = GetChildren(rectTransform);
					foreach (RectTransform rectTransform2 in children2)
					{
						Placement sizeAndPosition = GetSizeAndPosition(rectTransform2.name);
						rectTransform2.anchoredPosition = sizeAndPosition.Position;
						rectTransform2.localScale = sizeAndPosition.Size;
					}
				}
				else
				{
					Placement sizeAndPosition2 = GetSizeAndPosition(rectTransform.name);
					rectTransform.anchoredPosition = sizeAndPosition2.Position;
					rectTransform.localScale = sizeAndPosition2.Size;
				}
			}
		}
	}

	public void DefaultPlacement()
	{
		RectTransform[] children = GetChildren(base.transform);
		foreach (RectTransform rectTransform in children)
		{
			if (!(rectTransform.name == "Touch") && !(rectTransform.name == "Pause") && !rectTransform.name.StartsWith("MobileItemSlot"))
			{
				if (rectTransform.name == "One Player Controls" || rectTransform.name == "Two Player Controls")
				{
					RectTransform[] children2 = GetChildren(rectTransform);
					foreach (RectTransform rectTransform2 in children2)
					{
						Placement placement = GetDefault(rectTransform2.name);
						rectTransform2.anchoredPosition = placement.Position;
						rectTransform2.localScale = placement.Size;
						Settings.DeleteKey("MobileC_" + rectTransform2.name);
					}
				}
				else
				{
					Placement default2 = GetDefault(rectTransform.name);
					rectTransform.anchoredPosition = default2.Position;
					rectTransform.localScale = default2.Size;
					Settings.DeleteKey("MobileC_" + rectTransform.name);
				}
			}
		}
	}
}
