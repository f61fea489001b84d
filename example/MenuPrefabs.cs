// Builders of the prefabs the menu loads by path: the menu heroes, the shop previews and the background cameras.
using UnityEngine;
using static Build;

public static class MenuPrefabs
{
	public static void Register()
	{
		for (int i = 0; i < 6; i++)
		{
			string hero = string.Format("Hero {0} Menu", i);
			string preview = string.Format("Preview Hero {0}", i + 1);
			string back = string.Format("Camera Back {0}", i + 1);
			EngineHost.RegisterPrefab("Prefabs/Hero In Menu/" + hero, () => Add<Animator>(Go(hero)).gameObject);
			EngineHost.RegisterPrefab("Prefabs/Hero In Shop/" + preview, () => Go(preview));
			EngineHost.RegisterPrefab("Prefabs/Background/" + back, () => Add<Camera>(Go(back)).gameObject);
		}
	}
}
