// The scene table: the list tab's rows and InputItemScene (the item screen).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
	static partial void AddListArea(Dictionary<string, Action> scenes)
	{
		scenes["InputItemScene"] = () => Root("InputItemController", typeof(InputItemController));
	}
}
