/*
 * Serializable data types for every localized UI string, plus a DPadDirection enum.
 * LanguageWrapper holds an array of Language entries. Each Language has its own name and one
 * nested struct per screen or popup, and each of those is a set of plain string fields. All of
 * them are [Serializable] structs with public fields, so Unity's serializer can fill them,
 * matching each field by its name.
 */
using System;
using UnityEngine;

/// <summary>
/// The four directions run clockwise from Up, and None is a fifth value that means no direction.
/// </summary>
public enum DPadDirection {
	Up, Right, Down, Left, None
}
/// <summary>
/// Unity matches serialized fields by name, so renaming any field here, including one in a nested
/// struct, drops its stored value.
/// </summary>
[Serializable]
public struct LanguageWrapper {
	[Serializable]
	public struct CongratsPopup {
		public string title;
		public string message;
		public string share;
	}

	[Serializable]
	public struct ConnectionLost {
		public string defaultMessage;
		public string noAvailableRoom;
		public string fullServers;
		public string checkConnection;
		public string needConnection;
	}

	[Serializable]
	public struct CustomSkinTexts {
		public string save;
		public string dismiss;
	}

	[Serializable]
	public struct EnjoyPopup {
		public string title;
		public string message;
		public string ok;
		public string no;
	}

	/// <summary>
	/// One entry per language. Apart from name, every field is a nested struct, so a group that is
	/// missing from the data reads as a struct whose strings are all null.
	/// </summary>
	[Serializable]
	public struct Language {
		public string name;
		public MenuTexts menu;
		public SettingsTexts settings;
		public CustomSkinTexts customSkin;
		public LoadingTexts loading;
		public ScoreUI scoreUI;
		public EnjoyPopup enjoyPopup;
		public RatePopup ratePopup;
		public SorryPopup sorryPopup;
		public ShareTexts share;
		public ShareScreenshotPopup shareScreenshot;
		public ShareCurrentSkinPopup shareCurrentSkin;
		public CongratsPopup congratsPopup;
		public ShareLoading shareLoading;
		public Tutorial tutorial;
		public Skins skins;
		public UnlockOnline unlockOnline;
		public ConnectionLost connectionLost;
		public OnlineUnlocked onlineUnlocked;
		public WaitForOnline waitForOnline;
	}

	[Serializable]
	public struct LoadingTexts {
		public string searching;
		public string locating;
		public string joining;
	}

	[Serializable]
	public struct MenuTexts {
		public string last;
		public string lastScore;
		public string lastRank;
		public string lastKill;
		public string best;
		public string highscore;
		public string bestRank;
		public string bestKill;
		public string nickPlaceholder;
		public string newController;
		public string skins;
		public string watchAdNotifier;
		/// <summary>
		/// single and online share one declaration but are two separate string fields.
		/// </summary>
		public string single, online;
	}

	[Serializable]
	public struct OnlineUnlocked {
		public string title;
		public string message_one;
		public string share;
	}

	[Serializable]
	public struct RatePopup {
		public string title;
		public string message;
		public string ok;
		public string later;
		public string no;
	}

	[Serializable]
	public struct ScoreUI {
		public string capturedBlocks;
		public string playerRank;
		public string killCount;
	}

	[Serializable]
	public struct SettingsTexts {
		public string swipe;
		public string rightDPad;
		public string leftDPad;
		public string ok;
	}

	[Serializable]
	public struct ShareCurrentSkinPopup {
		public string title;
		public string message;
		public string share;
	}

	[Serializable]
	public struct ShareLoading {
		public string title;
		public string message;
	}

	[Serializable]
	public struct ShareScreenshotPopup {
		public string title;
		public string message;
		public string share;
		public string concure;
	}

	[Serializable]
	public struct ShareTexts {
		public string game;
		public string lastScore;
		public string bestScore;
		public string caption;
	}

	[Serializable]
	public struct Skins {
		public string share;
		public string concure;
		public string shareCurrentSkin;
		public string draw;
	}

	[Serializable]
	public struct SorryPopup {
		public string title;
		public string message;
		public string ok;
	}

	[Serializable]
	public struct Tutorial {
		public string message_one;
		public string message_two;
	}

	[Serializable]
	public struct UnlockOnline {
		public string title;
		public string tweet_one;
		public string tweet_two;
		public string tweet_share_message;
		public string facebook_one;
		public string facebook_two;
		public string count;
	}

	[Serializable]
	public struct WaitForOnline {
		public string message_one;
	}
	/// <summary>
	/// The only field of LanguageWrapper. Finding a language by name means scanning this array,
	/// because no index is kept here.
	/// </summary>
	public Language[] languages;
}
