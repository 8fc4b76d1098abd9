using Xunit;

/// <summary>
/// The notices of a level: an item's information on a hover, "not enough resources" on a tap that
/// cannot be paid, and the blinks of the items' highlights (`screen` prints "[alpha ...]" on a
/// highlight partly shown).
/// </summary>
public class NoticeJobTests
{
	[Fact]
	public void HoveringAnItemForHalfASecondShowsItsInformationAndMovingOffHidesIt()
	{
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "over DirectSmallFood\nwait 0.3\nscreen\nwait 0.7\nscreen\noff\nwait 0.5\nscreen\n"));
		Assert.DoesNotContain("InformationHolder", screens[0]);
		Assert.Contains("ObjectNameText \"Berry bush\"", screens[1]);
		Assert.Contains("NeedNameText \"Gather\"", screens[1]);
		Assert.Contains("\n  GiveFood\n  ValueGive1Text \"3\"", screens[1]);
		Assert.DoesNotContain("InformationHolder", screens[2]);
	}

	[Fact]
	public void ATapThatCannotBePaidShowsNotEnoughResourcesWithWhatIsMissing()
	{
		// Level 8's broken bridge needs 4 food and 4 wood; the level starts with none.
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToLevel(8) + "click DialogSkip\nwait 3\nmouse\nwait 2\nclick BlockBridge\nwait 0.3\nscreen\nwait 2\nscreen\n", HostRun.AtLevel(8)));
		Assert.Contains("ObjectNameText \"Not enough resources\"", screens[0]);
		Assert.Contains("\n  Missingfood1\n  ValueNeeded1Text \"4\"\n  Missingwood2\n  ValueNeeded2Text \"4\"", screens[0]);
		Assert.Contains("\n  WrongMark\n", screens[0]);
		Assert.Contains("DirectFood [alpha", screens[0]); // the missing sources blink
		Assert.Contains("DirectWood [alpha", screens[0]);
		Assert.DoesNotContain("DirectStone [alpha", screens[0]);
		Assert.DoesNotContain("Not enough resources", screens[1]);
		Assert.Contains("\n  BlockBridge\n", screens[1]);
	}

	[Fact]
	public void WhatCanBePaidForBlinksFiveSecondsInThenEveryTenSeconds()
	{
		string[] screens = HostRun.Screens(HostRun.Run(HostRun.ToPlay + "wait 5.25\nscreen\nwait 4\nscreen\nwait 6\nscreen\n"));
		Assert.Contains("DirectWood [alpha", screens[0]);
		Assert.DoesNotContain("DirectWood [alpha", screens[1]);
		Assert.Contains("DirectWood [alpha", screens[2]);
	}
}
