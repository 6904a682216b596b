/*
 * Base of a paired device: the adapter a platform gives the host for one of its driver's devices.
 * It is the host entity of that device, holds the UI rules its SDK object reads, and routes its
 * traces and exceptions to the owning platform. A page the host applies to it runs through
 * applyPaired, which makes the page's values the entity's and then calls the adapter back.
 */
using System;
using System.Collections.Generic;
using Crestron.DeviceDrivers.EntityModel.Data;
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Compatibility;
using SOLNOTEC.SDK.Device;
using SOLNOTEC.SDK.Platform.Interfaces;

namespace SOLNOTEC.SDK.Platform
{
	public abstract class CPLLCSDKPlatformExtension : DriverEntity, IPlatformExtension, ICPLLCOwner
	{
		readonly CPLLCSDKPlatform _owner;
		protected string _module;
		/// <summary>Name in traces; the id until Link names it.</summary>
		protected string _name;
		/// <summary>Called by Dispose to release what the adapter made.</summary>
		protected Action disposeWrapper;

		protected CPLLCSDKPlatformExtension(CPLLCSDKPlatform owner, string id)
		{
			_owner = owner;
			_name = id;
		}

		public SOLNOTECBaseDevice Device { get; protected set; }
		/// <summary>The owner the SDK object is made with.</summary>
		public ICPLLCOwner Base { get; protected set; }
		/// <summary>The host entity the SDK object speaks through.</summary>
		public DriverEntity Entity { get; protected set; }
		public CPLLCSDKSettings Settings { get; } = new CPLLCSDKSettings();
		public DeviceUxCategory UxCategory { get; protected set; }
		public bool isTesting { get; protected set; }

		/// <summary>The owning platform's trace.</summary>
		public Action<string> onConsole
		{
			get { return _owner.onConsole; }
		}

		public void onException(string message, Exception ex)
		{
			_owner.onException(message, ex);
		}

		/// <summary>Trace of the SDK object, under this device's name.</summary>
		public void toConsole(string text)
		{
			onConsole?.Invoke(_name + ": " + text);
		}

		public virtual void updateDevice(SOLNOTECBaseDevice device)
		{
			Device = device;
		}

		public virtual void Link()
		{
			toConsole("Link");
		}

		public virtual void Update()
		{
			toConsole("Update");
		}

		public virtual void onInitialize()
		{
			toConsole("onInitialize");
		}

		public virtual void onUpdate()
		{
			toConsole("onUpdate");
		}

		public virtual void Trigger(string user)
		{
			toConsole("Trigger " + user);
		}

		/// <summary>Makes the page's values the entity's, then calls applied; a failure is an error of the page.</summary>
		protected ConfigurationItemErrors applyPaired(SOLNOTECBaseDevice device,
			DataDrivenConfigurationController.ApplyConfigurationAction action,
			string stepId, IDictionary<string, DriverEntityValue?> values, Action applied)
		{
			toConsole($"apply {action} {stepId} for {device?.Name}");
			var errors = new ConfigurationItemErrors();
			try
			{
				foreach (var pair in values ?? new Dictionary<string, DriverEntityValue?>())
				{
					SetValue(pair.Key, pair.Value?.Value);
				}
				applied();
			}
			catch (Exception ex)
			{
				onException("Paired device " + _name + " apply failed", ex);
				errors.Errors.Add(ex.Message);
			}
			return errors;
		}

		/// <summary>Shows the applied page through the SDK object: the device's name, then its UI, all of it when initialize.</summary>
		protected void applyPage(CPLLCSDKDevice sdk, SOLNOTECBaseDevice device = null, bool initialize = false)
		{
			if (device != null)
			{
				_name = device.Name;
			}
			if (initialize)
			{
				sdk.updateUIInitialize();
				return;
			}
			sdk.updateUI();
		}

		/// <summary>The host shows the device again.</summary>
		protected void showDisplay()
		{
			RaiseDefinitionChangedEvent();
		}

		/// <summary>Tells the owning platform that this device's setup is done.</summary>
		protected void onEnd()
		{
			_owner.onEnd();
		}

		public void Dispose()
		{
			disposeWrapper?.Invoke();
		}
	}
}
