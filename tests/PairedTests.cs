/*
 * Runs each kind of paired adapter against one MechoShade MNI platform as owner, with a COM port
 * that has no onSend set. The owner's traces are collected in a list. xUnit makes a new instance
 * for each test, so each test gets a fresh owner, and it is disposed afterwards. Pages are applied
 * through the entity's ApplyConfiguration, as the host would apply them. The checks read the
 * values set, the events raised and the definition changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crestron.DeviceDrivers.EntityModel.Data;
using Crestron.DeviceDrivers.SDK;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Device;
using SOLNOTEC.SDK.Platform;
using Xunit;
using Apply = Crestron.DeviceDrivers.SDK.EntityModel.DataDrivenConfigurationController.ApplyConfigurationAction;
using Category = Crestron.DeviceDrivers.SDK.EntityModel.DeviceUxCategory;

public class PairedTests : IDisposable
{
	readonly SOLNOTEC.SDK.MechoShade.MNI.Platform owner =
		new SOLNOTEC.SDK.MechoShade.MNI.Platform(new DriverControllerCreationArgs(), new DriverImplementationResources { Serial = new ComPort() });
	readonly List<string> trace = new List<string>();

	/// <summary>
	/// toConsole prefixes each line with the device's name, so the Link trace below reads "Bell:
	/// ...".
	/// </summary>
	public PairedTests() => owner.onConsole = trace.Add;

	public void Dispose() => owner.Dispose();

	static Dictionary<string, DriverEntityValue?> Page(string key, string value) =>
		new Dictionary<string, DriverEntityValue?> { [key] = new DriverEntityValue(value) };

	/// <summary>
	/// Records each press as "index:values", so the test can see which item and which values
	/// reached the device.
	/// </summary>
	class ListDevice : SOLNOTECListButtonsDevice
	{
		public List<string> presses = new List<string>();
		public override void setPress(int index, string[] values) => presses.Add(index + ":" + string.Join(",", values));
	}

	class Appliance : SOLNOTECApplianceDevice
	{
		public int polls;
		public override void pollingUpdate() => polls++;
	}

	[Fact]
	public void Button_SettingsTriggerPageDispose()
	{
		var paired = new CPLLCSDKPairedButton(owner, new SOLNOTECButtonDevice { ID = "b1", Name = "Bell" });
		Assert.Equal(("button", "button", Category.Sensor), (paired.Settings.coverType, paired.Settings.textClose, paired.UxCategory));
		// A new button already holds its page defaults as entity values, and all of them are
		// strings.
		Assert.Equal(("button", "True", "hidden"), (paired.GetValue("screen"), paired.GetValue("room"), paired.GetValue("auto")));
		Assert.False(paired.RaisedEvents.Any());

		paired.Link();
		Assert.Contains("Bell: SOLNOTEC.SDK.Device[Bell].Link", trace);
		paired.Trigger("guest");
		Assert.Equal(new[] { "pressed" }, paired.RaisedEvents);

		// applyPaired copies the page's values onto the entity unchanged, so "click" reads back as
		// the string "False".
		Assert.Empty(paired.ApplyConfiguration(Apply.OnApply, "page", Page("click", "False")).Errors);
		Assert.Equal("False", paired.GetValue("click"));

		paired.Dispose();
		// After Dispose a trigger raises nothing, so the event list still holds only the first
		// press.
		paired.Trigger("guest");
		Assert.Single(paired.RaisedEvents);
	}

	[Fact]
	public void ButtonList_ItemsPagePresses()
	{
		var device = new ListDevice { ID = "l1", Name = "Scenes" };
		var paired = new CPLLCSDKPairedButtonList(owner, device);
		paired.Link();
		paired.setItems(new[] { new[] { "Morning", "m" }, new[] { "Night", "n" } });
		// Items set before any page is applied add no command and change no definition.
		Assert.False(paired.InvokeCommand("button100"));
		Assert.Equal(0, paired.DefinitionChanges);

		var ownerChanges = owner.DefinitionChanges;
		// A null page counts as empty. Applying it raises one definition change on the paired
		// device and one on the owner.
		paired.ApplyConfiguration(Apply.OnApply, "page", null);
		Assert.Equal((1, ownerChanges + 1), (paired.DefinitionChanges, owner.DefinitionChanges));
		// Item names go to values from button100 upward, so index 1 is button101.
		Assert.Equal(("Morning", "Night"), (paired.GetValue("button100"), paired.GetValue("button101")));
		Assert.True(paired.InvokeCommand("button101"));
		Assert.Equal("1:Night,n", device.presses.Single());
		paired.press(1);
		Assert.Equal(1, paired.GetValue("pressed"));
		paired.pressedAtDevice(0);
		Assert.Equal(new[] { "button100" }, paired.RaisedEvents);

		// A null list changes nothing. A new list of one item changes the definition once and
		// drops the command button101.
		paired.setItems(null);
		Assert.Equal(1, paired.DefinitionChanges);
		paired.setItems(new[] { new[] { "Away" } });
		Assert.Equal(2, paired.DefinitionChanges);
		Assert.Equal("Away", paired.GetValue("button100"));
		Assert.False(paired.InvokeCommand("button101"));
	}

	[Fact]
	public void Appliance_LinkUpdateAlertPage()
	{
		var device = new Appliance { ID = "a1", Name = "Kettle", isAvailable = true };
		var paired = new CPLLCSDKPairedAppliance(owner, device);
		// Before Link, an alert is refused.
		Assert.False(paired.alert("boiled"));
		paired.Link();
		Assert.Equal(("Kettle", true), (paired.GetValue("name"), paired.GetValue("available")));
		device.isAvailable = false;
		paired.Update();
		// Update polls the device once and copies its new availability into the entity.
		Assert.Equal((1, false), (device.polls, paired.GetValue("available")));
		Assert.True(paired.alert("boiled"));
		Assert.Equal(new[] { "boiled" }, paired.RaisedEvents);

		object seen = null;
		// onApplied receives the paired entity after the page's values are set, so it already sees
		// "eco".
		paired.onApplied = p => seen = p.GetValue("mode");
		paired.ApplyConfiguration(Apply.OnApply, "page", Page("mode", "eco"));
		Assert.Equal("eco", seen);
	}

	[Fact]
	public void BinarySensor_EventsAndPage()
	{
		var relay = new SOLNOTECRelayDevice { ID = "s1", Name = "Door", isOn = true };
		var paired = new CPLLCSDKPairedBinarySensor(owner, relay);
		Assert.False(paired.deviceEvent("opened"));
		paired.Link();
		Assert.True(paired.deviceEvent("opened"));
		Assert.Equal(new[] { "opened" }, paired.RaisedEvents);

		var changes = -1;
		paired.onApplied = p => changes = p.DefinitionChanges;
		// The callback already sees one definition change, so the change comes before onApplied is
		// called.
		paired.ApplyConfiguration(Apply.OnApply, "page", null);
		Assert.Equal((1, true), (changes, paired.GetValue("on")));
	}

	[Fact]
	public void ListInterlock_SetModeAndCurrent()
	{
		var device = new SOLNOTECListButtonsDevice { ID = "m1", Name = "Modes" };
		var list = new CPLLCSDKDeviceListInterlock(new CPLLCSDKPairedButtonList(owner, device), device, "mode", 3);
		list.setItems(new List<string[]> { new[] { "Eco" }, new[] { "Boost" } });
		list.RetrieveAttributes();
		Assert.Equal("", list.Current);
		list.setMode("Boost");
		Assert.Equal("Boost", list.Current);
		// A mode that is not one of the items leaves Current empty.
		list.setMode("Off");
		Assert.Equal("", list.Current);
	}
}
