// Stand-in for the console's SDK (OuyaSDK): its listeners and their register calls, the console's
// pause, resume, menu-appearing and menu-button-up events (raised by the host), and the store.
// This machine is not the console, and the store answers unpaid: no receipt is owned and every
// purchase is cancelled. Only a test's own calls (TestRunsOnConsole, TestOwnsReceipt,
// TestStorePays) may say otherwise; no start, setting, file or command of the example does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class OuyaSDK
{
	public enum OuyaPlayer
	{
		player1
	}

	public enum KeyEnum
	{
		BUTTON_O,
		BUTTON_U,
		BUTTON_Y,
		BUTTON_A
	}

	public interface IMenuAppearingListener { void OuyaMenuAppearing(); }
	public interface IPauseListener { void OuyaOnPause(); }
	public interface IResumeListener { void OuyaOnResume(); }
	public interface IMenuButtonUpListener { void OuyaMenuButtonUp(); }

	public interface IGetReceiptsListener
	{
		void OuyaGetReceiptsOnSuccess(List<Receipt> receipts);
		void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage);
		void OuyaGetReceiptsOnCancel();
	}

	public interface IPurchaseListener
	{
		void OuyaPurchaseOnSuccess(Product product);
		void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
		void OuyaPurchaseOnCancel();
	}

	public class Receipt
	{
		public string identifier;
	}

	public class Product
	{
		public string identifier;
	}

	public class Purchasable
	{
		public string productId;

		public Purchasable(string productId) { this.productId = productId; }
	}

	static readonly List<object> listeners = new List<object>();
	static bool onConsole;
	static bool storePays;
	static readonly List<Receipt> owned = new List<Receipt>();

	/// <summary>Forgets every listener, as a new start of the engine does.</summary>
	internal static void ForgetListeners() { listeners.Clear(); }

	/// <summary>Forgets every listener and whatever a test said.</summary>
	public static void Reset()
	{
		listeners.Clear();
		owned.Clear();
		onConsole = false;
		storePays = false;
	}

	/// <summary>For a test's own call only: the game runs as if on the console.</summary>
	public static void TestRunsOnConsole() { onConsole = true; }

	/// <summary>For a test's own call only: the player owns a receipt for this product.</summary>
	public static void TestOwnsReceipt(string identifier) { owned.Add(new Receipt { identifier = identifier }); }

	/// <summary>For a test's own call only: the next purchases are paid.</summary>
	public static void TestStorePays() { storePays = true; }

	public static void registerMenuAppearingListener(IMenuAppearingListener l) { listeners.Add(l); }
	public static void unregisterMenuAppearingListener(IMenuAppearingListener l) { listeners.Remove(l); }
	public static void registerPauseListener(IPauseListener l) { listeners.Add(l); }
	public static void unregisterPauseListener(IPauseListener l) { listeners.Remove(l); }
	public static void registerResumeListener(IResumeListener l) { listeners.Add(l); }
	public static void unregisterResumeListener(IResumeListener l) { listeners.Remove(l); }
	public static void registerGetReceiptsListener(IGetReceiptsListener l) { listeners.Add(l); }
	public static void unregisterGetReceiptsListener(IGetReceiptsListener l) { listeners.Remove(l); }
	public static void registerMenuButtonUpListener(IMenuButtonUpListener l) { listeners.Add(l); }
	public static void unregisterMenuButtonUpListener(IMenuButtonUpListener l) { listeners.Remove(l); }
	public static void registerPurchaseListener(IPurchaseListener l) { listeners.Add(l); }
	public static void unregisterPurchaseListener(IPurchaseListener l) { listeners.Remove(l); }

	static void Tell<T>(Action<T> call)
	{
		foreach (object l in listeners.ToArray())
			if (l is T t)
				call(t);
	}

	/// <summary>Host: the console's own events.</summary>
	public static void RaisePause() { Tell<IPauseListener>(l => l.OuyaOnPause()); }
	public static void RaiseResume() { Tell<IResumeListener>(l => l.OuyaOnResume()); }
	public static void RaiseMenuAppearing() { Tell<IMenuAppearingListener>(l => l.OuyaMenuAppearing()); }
	public static void RaiseMenuButtonUp() { Tell<IMenuButtonUpListener>(l => l.OuyaMenuButtonUp()); }

	public static bool IsOUYA() { return onConsole; }

	public static bool isIAPInitComplete() { return true; }

	/// <summary>The receipts owned arrive at the next frame.</summary>
	public static void requestReceiptList()
	{
		List<Receipt> receipts = new List<Receipt>(owned);
		EngineHost.Later(() => Tell<IGetReceiptsListener>(l => l.OuyaGetReceiptsOnSuccess(receipts)));
	}

	/// <summary>The answer arrives at the next frame: cancelled, unless a test made the store pay.</summary>
	public static void requestPurchase(Purchasable purchasable)
	{
		if (storePays)
		{
			owned.Add(new Receipt { identifier = purchasable.productId });
			EngineHost.Later(() => Tell<IPurchaseListener>(l => l.OuyaPurchaseOnSuccess(new Product { identifier = purchasable.productId })));
		}
		else
			EngineHost.Later(() => Tell<IPurchaseListener>(l => l.OuyaPurchaseOnCancel()));
	}
}
