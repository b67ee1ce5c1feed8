/*
 * Calls the app's classes inside the test process to check the rules the screen tests rest on: how
 * Msg and MsgZX keep messages and unread ids in PlayerPrefs, how Role maps branch databases to
 * codes, and UI scaling. The static constructor points PERSISTENT_DATA at a fresh temp folder
 * before any test runs. signIn resets PlayerPrefs, the unread list and Role info, so each test
 * calls it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Rules the jobs rest on, called in-process through the app's own classes.
[Collection("in-process")]
public class RuleTests {
	static RuleTests() {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "program-rules-" + Guid.NewGuid()));
	}

	static void signIn(string dbName) {
		PlayerPrefs.DeleteAll();
		StaticValue.dicInfoIDUnCheck.Clear();
		Role.GetInstance.Info = new System.Collections.Generic.Dictionary<string, string> {
			{ Role.MAC, "device" }, { Role.DBName, dbName }
		};
	}

	[Fact]
	public void msgKeepsNewestFirstAndUnreadIdsInPlayerPrefs() {
		signIn("school");
		Msg msg = new GameObject("msg").AddComponent<Msg>();
		Assert.Equal("null", msg.getInfoConfirm());
		// The null entry is dropped: after the three saves the kept list reads c,b,a, newest save
		// first.
		msg.saveInfo(new[] { "a", "b", null }, 2);
		msg.saveInfo(new[] { "c" }, 1);
		msg.saveInfo(new string[0], 0);
		Assert.Equal("c,b,a", msg.getInfoConfirm());

		Assert.Equal("null", msg.getInfoNewNum());
		StaticValue.dicInfoIDUnCheck.AddRange(new[] { "7", "9" });
		msg.saveInfoNewNum();
		// The unread key joins the MAC, NewNum_ and the database name: device, NewNum_ and school.
		Assert.Equal("7|9", PlayerPrefs.GetString("deviceNewNum_school"));
		msg.removeInfoNewNum();
		Assert.Equal("null", msg.getInfoNewNum());
		StaticValue.dicInfoIDUnCheck.Clear();
		msg.saveInfoNewNum();
		Assert.Equal("null", msg.getInfoNewNum());
	}

	// Deleting every kept message leaves none, so the next one is kept alone.
	[Fact]
	public void msgDeletesFromWhatItKeeps() {
		signIn("school");
		Msg msg = new GameObject("msg").AddComponent<Msg>();
		// As after a fetch: the store is idle.
		typeof(MsgBase).GetField("isRun", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(msg, false);
		msg.saveInfo(new[] { "{\"MsgID\":\"1\"}", "{\"MsgID\":\"2\"}" }, 2);
		msg.deleteInfo(new List<string> { "2" });
		Assert.Equal("{\"MsgID\":\"1\"}", msg.getInfoConfirm());
		msg.deleteInfo(new List<string> { "1" });
		msg.saveInfo(new[] { "{\"MsgID\":\"3\"}" }, 1);
		Assert.Equal("{\"MsgID\":\"3\"}", msg.getInfoConfirm());
	}

	[Fact]
	public void msgZXKeepsEachBranchApart() {
		signIn("dalvivik1");
		MsgZX msg = new GameObject("msg").AddComponent<MsgZX>();
		msg.saveInfo(new[] { "a", "b" }, 2);
		msg.saveInfo(new[] { "c" }, 1);
		// With database dalvivik1 the keys still end in _none, not in the database name.
		Assert.Equal("c,b,a", PlayerPrefs.GetString("device_none"));
		StaticValue.dicInfoIDUnCheck.Add("5");
		msg.saveInfoNewNum();
		Assert.Equal("5", PlayerPrefs.GetString("deviceNewNum_none"));
	}

	[Fact]
	public void roleMapsBranchDatabasesToSiteCodes() {
		signIn("dalvivik4");
		Assert.Equal("0001", Role.GetInstance.getJXID_ZX());
		Role.GetInstance.setDBName("dalvivik13");
		Assert.Equal("2013", Role.GetInstance.getJXID_ZX());
		Role.GetInstance.setDBName("dalvivik3");
		Assert.Equal(string.Empty, Role.GetInstance.getJXID_ZX());
	}

	[Fact]
	public void uiShrinksTheWidthOnAnUprightPhone() {
		Vector2 xy = UIadaptation.getXY();
		// x is compared to 4 decimals; y stays 1, so only the width shrinks.
		Assert.Equal(0.84375f, xy.x, 4);
		Assert.Equal(1f, xy.y);
		Assert.Equal(0.84375f, UIadaptation.getOnly(), 4);
		Assert.Equal(0.84375f, UIadaptation.getOnlyHaveKeyboard(), 4);
	}
}
