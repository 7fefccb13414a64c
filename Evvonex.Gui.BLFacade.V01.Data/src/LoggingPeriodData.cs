/*
 * Presents the logged data of one wearing period to the GUI, combining up to two sides. The
 * constructor disposes the object at once when the business layer reports no side for the period,
 * so accessors that check for disposal then throw. Configure must run before the bands are read:
 * it stores each side's data and widens the VC adjust range to cover every histogram value. Each
 * band property picks one band from each side's data and merges them through GetSlotsBand.
 */
using System;
using System.Collections.Generic;
using Evvonex.Bl.Fitting.Datalogging;
using Evvonex.Common;
using Evvonex.Gui.Common;
using Evvonex.Localization;
using Convert = Evvonex.Gui.BLFacade.V01.Convert;

namespace Evvonex.Gui.BLFacade.V01.Data
{
	/// <summary>
	/// Implementation of the LoggingPeriodData
	/// </summary>
	internal class LoggingPeriodData : BaseData, ILoggingPeriodDataInternal
	{
		/// <summary>
		/// Selects one band out of a side's data, so every band property can share GetSlotsBand.
		/// </summary>
		private delegate ISingleGroupBand SelectCategory(LoggingPeriodSidesData loggingPeriodSidesData);

		#region Constants

		/// <summary>
		/// Default range that Configure only widens. Example: points -6 and 2 give a minimum of -6,
		/// while the maximum stays 4.
		/// </summary>
		private const int VCAdjustRangeMin = -4;
		private const int VCAdjustRangeMax = 4;
		#endregion

		#region Fields

		private readonly EWearingPeriod _wearingPeriod;

		private double _vcAdjustMin = VCAdjustRangeMin;
		private double _vcAdjustMax = VCAdjustRangeMax;

		/// <summary>
		/// Filled by Configure only for sides that have data, so a side with no data has no entry.
		/// </summary>
		private readonly IDictionary<Sides, LoggingPeriodSidesData> _sideDatas;
		#endregion

		#region Contruction
		internal LoggingPeriodData(SessionNode session, WearingPeriod wearingPeriod)
			: base(session)
		{
			_sideDatas = new Dictionary<Sides, LoggingPeriodSidesData>();

			_wearingPeriod = (EWearingPeriod)wearingPeriod;
			if (BlDataLogging.GetAvailableSides(_wearingPeriod) == ESides.NONE)
			{
				Dispose();
			}
		}
		void ILoggingPeriodDataInternal.Configure(ILoggingPeriod loggingPeriod)
		{
			foreach (Side side in SessionData.AvailableSides)
			{
				ILoggingPeriodSides loggingPeriodSides = loggingPeriod[side];
				if (loggingPeriodSides.HasData)
				{
					_sideDatas[side] = (LoggingPeriodSidesData) loggingPeriodSides.Data;

					foreach (LoggingSlotData loggingSlotData in loggingPeriodSides.Data.SlotDatas)
					{
						// Environment VC adjust and input-dependent VC histograms feed the same
						// range, and null charts are skipped.
						LoggingSlotData.ChartData envVcAdjustHisto = loggingSlotData.EnvironmentVCAdjust;
						if (envVcAdjustHisto != null)
						{
							foreach (var item in envVcAdjustHisto.Points)
							{
								_vcAdjustMin = Math.Min(_vcAdjustMin, item.Value);
								_vcAdjustMax = Math.Max(_vcAdjustMax, item.Value);
							}
						}

						LoggingSlotData.ChartData inputHisto = loggingSlotData.InputDependentVCHistogram;
						if (inputHisto != null)
						{
							foreach (var item in inputHisto.Points)
							{
								_vcAdjustMin = Math.Min(_vcAdjustMin, item.Value);
								_vcAdjustMax = Math.Max(_vcAdjustMax, item.Value);
							}
						}
					}
				}
			}
		}
		#endregion

		#region Implementation of ILoggingPeriodData

		public string StartDate
		{
			get
			{
				ThrowIfDisposed();
				// Each read fetches a new business-layer logging object for all available sides
				// and disposes it after converting the date.
				using (Evvonex.Bl.Fitting.Datalogging.ILoggingData blLoggingData = GetDisposableBlLoggingData())
				{
					return Convert.Date(blLoggingData.GetStartDate());
				}
			}
		}

		public string EndDate
		{
			get
			{
				ThrowIfDisposed();
				using (Evvonex.Bl.Fitting.Datalogging.ILoggingData blLoggingData = GetDisposableBlLoggingData())
				{
					return Convert.Date(blLoggingData.GetEndDate());
				}
			}
		}

		public double VCAdjustMin { get { return _vcAdjustMin; } }
		public double VCAdjustMax { get { return _vcAdjustMax; } }

		public ISingleGroupBand EnvironmentSlotsBand
		{
			get { return GetSlotsBand(loggingPeriodSidesData => loggingPeriodSidesData.EnvironmentSlotsBand); }
		}

		public ISingleGroupBand VCAdjustSlotsBand
		{
			get { return GetSlotsBand(loggingPeriodSidesData => loggingPeriodSidesData.VCAdjustSlotsBand); }
		}

		public ISingleGroupBand VCAdjustByInputSlotsBand
		{
			get { return GetSlotsBand(loggingPeriodSidesData => loggingPeriodSidesData.VCAdjustByInputSlotsBand); }
		}

		public ISingleGroupBand FeedbackSlotsBand
		{
			get { return GetSlotsBand(loggingPeriodSidesData => loggingPeriodSidesData.FeedbackSlotsBand); }
		}

		public ISingleGroupBand InputDependentVCSlotsBand
		{
			get { return GetSlotsBand(loggingPeriodSidesData => loggingPeriodSidesData.InputDependentVCSlotsBand); }
		}
		#endregion

		#region Private methods
		#region Accessors for Bl layer: System Non-Virtual Methods

		private Evvonex.Bl.Fitting.Datalogging.ILoggingData GetDisposableBlLoggingData()
		{
			return BlDataLogging.GetLoggingData(_wearingPeriod, BlDataLogging.GetAvailableSides(_wearingPeriod));
		}

		#endregion

		#region Main menu: last logging session slots

		/// <summary>
		/// Puts the preferred side first. With one side its band is returned, and with none null is
		/// returned. With two, the band with more items wins, the preferred side on a tie, after
		/// each of its items whose counterpart at the same index is enabled in the other band is
		/// enabled too. Nothing is disabled. Example: bands of 5 and 3 items, with item 1 enabled
		/// only in the 3-item band, give the 5-item band with item 1 enabled.
		/// </summary>
		private ISingleGroupBand GetSlotsBand(SelectCategory selectCategory)
		{
			var sides = new List<ISingleGroupBand>();
			var preferredOrdering = new List<Side> { SessionData.PreferredSide, Sides.Other(SessionData.PreferredSide) };
			foreach (Side side in preferredOrdering)
			{
				if (SideDatas.ContainsKey(side))
				{
					sides.Add(selectCategory(SideDatas[side]));
				}
			}
			ISingleGroupBand result;
			switch (sides.Count)
			{
			case 2:
				ISingleGroupBand groupWithMoreItems = sides[0];
				ISingleGroupBand groupWithFewerItems = sides[1];
				if (sides[1].Group.Items.Count > sides[0].Group.Items.Count)
				{
					groupWithMoreItems = sides[1];
					groupWithFewerItems = sides[0];
				}

				// ugly syncing: of slots, which shall appear for both sides, but there is
				// no logged data for one of the sides.  setting 'IsEnabled = false' prevents
				// the slot from being visible & selectable
				// (not IsSelected, because that kills the 'til now chosen for both sides'
				// slot when user switches from one side to the other.  ugh.)
				for (int i = groupWithFewerItems.Group.Items.Count - 1; i >= 0; --i)
				{
					IItem moreItem = groupWithMoreItems.Group.Items[i];
					if (groupWithFewerItems.Group.Items[i].IsEnabled == true)
					{
						// ugly cast to Item because of ugly shenanigan with C# interfaces
						((Item)moreItem).IsEnabled = true;
					}
				}
				result = groupWithMoreItems;
				break;

			case 1:
				result = sides[0];
				break;

			default:
				return null;
			}

			return result;
		}
		#endregion

		private IDictionary<Sides, LoggingPeriodSidesData> SideDatas { get { return _sideDatas; } }
		#endregion
	}
}
