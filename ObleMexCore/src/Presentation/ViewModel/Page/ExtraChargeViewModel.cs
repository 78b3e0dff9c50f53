/*
 * Holds the overload and weather sub-page view models for extra charges and refreshes whichever
 * one the selected tab index points at. A refresh runs when the index changes and when a Refresh
 * message arrives. Index 0 is overload, index 1 is weather, and any other index refreshes nothing.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.ViewModel.Message;
using ObleMex.Core.Presentation.ViewModel.Page.SubPage;

namespace ObleMex.Core.Presentation.ViewModel.Page;

public class ExtraChargeViewModel : ManagerViewModelBase
{
	public int SelectedItemIndex
	{
		get => _selectedItemIndex;
		set
		{
			// SetProperty returns false for an unchanged value, so reselecting the current tab
			// does not refresh it again.
			if (SetProperty(ref _selectedItemIndex, value))
			{
				switch (value)
				{
					case 0:
						Overload.OnRefresh();
						break;
					case 1:
						Weather.OnRefresh();
						break;
				}
			}
		}
	}
	public ExtraChargeOverloadViewModel Overload { get; set; }
	public ExtraChargeWeatherViewModel Weather { get; set; }

	private int _selectedItemIndex;

	public ExtraChargeViewModel(ExtraChargeWeatherViewModel weatherViewModel, ExtraChargeOverloadViewModel overloadViewModel)
	{
		Weather = weatherViewModel;
		Overload = overloadViewModel;

		// Only messages sent with the token equal to this class's name reach this handler.
		WeakReferenceMessenger.Default.Register<ViewModelMessage, string>(this, nameof(ExtraChargeViewModel), (r, m) =>
		{
			if (m.Type == ViewModelMessageType.Refresh)
			{
				switch (SelectedItemIndex)
				{
					case 0:
						Overload.OnRefresh();
						break;
					case 1:
						Weather.OnRefresh();
						break;
				}
			}
		});
	}

	public ExtraChargeViewModel()
	{
		if (IsInDesignMode)
		{
			SelectedItemIndex = 0;
			Overload = new();
			Weather = new();
		}
		else
		{
			throw new DesignTimeConstructorException();
		}
	}
}
