using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Menus, the puzzle pages, the cross-promotion object and the debug overlay: in-process.</summary>
public class MenuTests : IDisposable
{
	/// <summary>Records the menu messages its object hears.</summary>
	public class Recorder : MonoBehaviour
	{
		public readonly List<string> Heard = new List<string>();
		void MenuShowDone(string path) { Heard.Add("MenuShowDone " + path); }
	}

	const BindingFlags Flags = BindingFlags.Instance | BindingFlags.NonPublic;
	readonly List<GameObject> m_roots = new List<GameObject>();

	public MenuTests()
	{
		Script.UseResourcesBesideTests();
	}

	public void Dispose()
	{
		foreach (var go in m_roots) UnityEngine.Object.DestroyImmediate(go);
		// A fresh menu manager for the next test: the destroyed one compares equal to null
		UnityEngine.Object.DestroyImmediate(NestedMenuManager.Root.gameObject);
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.RunFrame();
	}

	GameObject Root(string name)
	{
		var go = new GameObject(name);
		m_roots.Add(go);
		return go;
	}

	/// <summary>A menu object; with an animator whose clips last one second.</summary>
	static NestedMenu Menu(GameObject go, bool animated = false, bool alwaysActive = false)
	{
		var menu = go.AddComponent<NestedMenu>();
		if (animated) Script.Set(menu, "m_anim", go.AddComponent<Animator>());
		Script.Set(menu, "m_alwaysActive", alwaysActive);
		return menu;
	}

	[Fact]
	public void ShowDoneReachesTheMenusChildren()
	{
		var menu = Root("MenuTestsShown");
		Menu(menu);
		var content = Script.Child(menu, "Content").AddComponent<Recorder>();
		Frames(1);
		NestedMenuManager.Root.EnqueueMenuSwitch("MenuTestsShown", true);
		Frames(10);
		Assert.Contains("MenuShowDone MenuTestsShown", content.Heard);
	}

	[Fact]
	public void MenuWithoutAnimatorShowsWhileAnOpenSiblingHidesAnimated()
	{
		var plain = Root("MenuTestsPlain");
		Menu(plain);
		var overlay = Root("MenuTestsOverlay");
		Menu(overlay, true);
		Frames(1);
		// The overlay opens with its animation without becoming the current menu
		NestedMenuManager.Root.EnqueueMenuSwitch("MenuTestsOverlay", true, true, false);
		Frames(60);
		NestedMenuManager.Root.EnqueueMenuSwitch("MenuTestsPlain", true);
		Frames(60);
		Assert.False(overlay.activeSelf);
		Assert.True(plain.activeSelf);
		Assert.False(NestedMenuManager.Root.MenuShwitchActive);
	}

	[Fact]
	public void AlwaysActiveMenuStaysVisibleAfterItsAnimatedHide()
	{
		Menu(Root("MenuTestsOther"));
		var always = Root("MenuTestsAlways");
		Menu(always, true, true);
		Frames(1);
		NestedMenuManager.Root.EnqueueMenuSwitch("MenuTestsAlways", true);
		Frames(60);
		NestedMenuManager.Root.EnqueueMenuSwitch("MenuTestsOther", true);
		Frames(60);
		Assert.True(always.activeSelf);
	}

	[Fact]
	public void NewPageSettlesWhereThePageRootSitsUnderAnOffsetScaledParent()
	{
		var ui = Root("MenuTestsUI");
		ui.transform.position = new Vector3(100f, 50f, 0f);
		ui.transform.localScale = new Vector3(2f, 2f, 2f);
		var page = Script.Child(ui, "Page");
		page.transform.localPosition = new Vector3(10f, 0f, 0f);
		var select = Script.Child(ui, "Select").AddComponent<PuzzleSelect>();
		Script.Set(select, "m_pageAnimRoot", page);
		Script.Set(select, "m_animTime", 0.2f);
		Script.Set(select, "m_pages", 2);
		Script.Set(select, "m_descLocal", new[] { "LEVEL_DESC_1", "LEVEL_DESC_2" });
		foreach (var name in new[] { "m_nextButtonBlocker", "m_nextButtonOverlay", "m_lastButtonBlocker" })
			Script.Set(select, name, Script.Child(ui, name));
		foreach (var name in new[] { "m_name", "m_desc", "m_nextLevelRequirement", "m_puzzlesSolvedLabel" })
			Script.Set(select, name, Script.Child(ui, name).AddComponent<UILabel>());
		Frames(1);
		// Back from the second page to the first, which is always open
		Script.Set(select, "m_activePage", 2);
		select.SendMessage("LastPage");
		Frames(30);
		Assert.Equal(1, (int)typeof(PuzzleSelect).GetField("m_activePage", Flags).GetValue(select));
		Assert.Equal(new Vector3(10f, 0f, 0f), page.transform.localPosition);
	}

	[Fact]
	public void ASecondCrossPromotionObjectRemovesItself()
	{
		// As at a start: no copy yet (another test's scene may hold one)
		typeof(QUAVIREXCrossPromo).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		var first = Root("MenuTestsPromo1");
		Script.Set(first.AddComponent<QUAVIREXCrossPromo>(), "m_appId", "tie");
		Frames(1);
		// The scene loaded again brings its own copy
		var second = Root("MenuTestsPromo2");
		Script.Set(second.AddComponent<QUAVIREXCrossPromo>(), "m_appId", "tie");
		Frames(2);
		Assert.NotNull(first.GetComponent<QUAVIREXCrossPromo>());
		Assert.Null(second.GetComponent<QUAVIREXCrossPromo>());
	}

	[Fact]
	public void QueriedButtonReportsAClickAfterTheRepaintPass()
	{
		var go = Root("MenuTestsLogger");
		go.SetActive(false);
		var logger = go.AddComponent<RuntimeLogger>();
		Script.Set(logger, "m_messages", new Queue<string>());
		var onGui = typeof(RuntimeLogger).GetMethod("OnGUI", Flags);
		Assert.False(logger.QueryButton("Next"));
		// Unity runs OnGUI once per event: the click's pass, then the repaint
		Engine.GuiPress = "Next";
		onGui.Invoke(logger, null);
		onGui.Invoke(logger, null);
		Assert.True(logger.QueryButton("Next"));
		// One click is reported once
		onGui.Invoke(logger, null);
		Assert.False(logger.QueryButton("Next"));
	}
}
