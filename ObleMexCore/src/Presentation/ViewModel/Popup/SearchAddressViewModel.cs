/*
 * Popup for finding a Korean address by keyword and returning the chosen one to the view model
 * that opened it. SetParameters can prefill the keyword and detail text from the caller and start
 * a search at once. SearchAddress refills Addresses from the address service, and choosing
 * SelectedAddress enables ApplyCommand. Apply completes the selected Address in place, sends it
 * through the messenger under the caller's name, and removes the popup.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Infrastructure.Service.Interface;
using ObleMex.Core.Presentation.Exceptions;
using ObleMex.Core.Presentation.Helper;
using ObleMex.Core.Presentation.Service.Interface;

namespace ObleMex.Core.Presentation.ViewModel.Popup
{
	/// <summary>
    /// 주소 검색 ViewModel
    /// </summary>
    public class SearchAddressViewModel : ManagerViewModelBase
    {
		private readonly IAddressService _addressService;
		private readonly INavigationService _navigationService;
		private readonly IAlertService _alertService;
		private bool _isLoading;
		private string? _searchKeyword;
		private Address? _selectedAddress;
		private string? _detailAddress;
		private ICommand? _searchAddressCommand;
		private ICommand? _applyCommand;
        public ObservableCollection<Address> Addresses { get; } = new();

		public bool IsLoading
		{
			get => _isLoading;
			set => SetProperty(ref _isLoading, value);
		}

		public string? SearchKeyword
		{
			get => _searchKeyword;
			set => SetProperty(ref _searchKeyword, value);
		}

		public Address? SelectedAddress
		{
			get => _selectedAddress;
			set
			{
				// SetProperty returns true only on a real change, so CanExecute is re-queried only
				// then, which enables or disables Apply.
				if (SetProperty(ref _selectedAddress, value))
				{
					CommandHelper.NotifyCanExecuteChanged(this);
				}
			}
		}

		public string? DetailAddress
		{
			get => _detailAddress;
			set => SetProperty(ref _detailAddress, value);
		}

		public ICommand SearchAddressCommand
		{
			get
			{
				return _searchAddressCommand ??= new RelayCommand(SearchAddress);
			}
		}

		public ICommand ApplyCommand
		{
			get
			{
				// Apply stays disabled until an address is selected.
				return _applyCommand ??= new RelayCommand(Apply, () => SelectedAddress != null);
			}
		}

		public SearchAddressViewModel(
			IAddressService addressService,
			INavigationService navigationService,
			IAlertService alertService
		)
		{
			_addressService = addressService;
			_navigationService = navigationService;
			_alertService = alertService;
		}

		public SearchAddressViewModel()
		{
			if (IsInDesignMode)
			{
				// The ten design samples differ only in BuildingFirstNo.
				for (var i = 0; i < 10; i++)
				{
					Addresses.Add(new Address
					{
						CityDo = "서울",
						GuGun = "강남구",
						EupMyunDong = "대치동",
						BunjiFirstNo = "123",
						BunjiSecondNo = "4",
						RoadName = "샘플로",
						BuildingFirstNo = $"100-{i}",
						Name = "샘플타워",
					});
				}

				SearchKeyword = "샘플타워";
				SelectedAddress = Addresses[1];
				DetailAddress = "샘플타워 13층 한빛";
			}
			else
			{
				throw new DesignTimeConstructorException();
			}
		}
		
		public override void SetParameters(params object[] parameters)
		{
			if (parameters is { Length: > 0 })
			{
				// Through dynamic, the members are resolved by name at run time, so any argument
				// with DongName and DetailAddress works, and a missing member throws
				// RuntimeBinderException.
				dynamic address = parameters[0];
				SearchKeyword = address.DongName;
				DetailAddress = address.DetailAddress;
				SearchAddress();
			}
		}
		
		private async void SearchAddress()
		{
			// The list is cleared before the keyword check, so a blank keyword empties the results
			// without a request.
			Addresses.Clear();
			if (string.IsNullOrWhiteSpace(SearchKeyword))
			{
				return;
			}
			try
			{
				IsLoading = true;
				var addresses = await _addressService.SearchAddressAsync(SearchKeyword);
				// A null result adds nothing and leaves the list empty.
				addresses?.ForEach(a => Addresses.Add(a));
			}
			catch (Exception e)
			{
				_alertService.ShowError(e);
				_logger.Error(e);
			}
			finally
			{
				IsLoading = false;
			}
		}

		/// <summary>
		/// This mutates the Address object held in Addresses, so the list item changes as well.
		/// </summary>
		private void Apply()
		{
			SelectedAddress.CityDo = ConvertCityDoFullName(SelectedAddress.CityDo);

			// Example: Name "A" with detail "13F" gives "A 13F"; with an empty Name only the
			// detail text is used.
			SelectedAddress.DetailAddress = string.IsNullOrEmpty(SelectedAddress.Name) ? DetailAddress : SelectedAddress.Name + " " + DetailAddress;

			// The base and lot-number fields both take FullDetailAddr, and the road field takes
			// FullDetailNewAddr.
			SelectedAddress.BaseAddress = SelectedAddress.FullDetailAddr;
			SelectedAddress.BunjiAddress = SelectedAddress.FullDetailAddr;
			SelectedAddress.RoadAddress = SelectedAddress.FullDetailNewAddr;

			// Only recipients registered with the token CallViewModelType.Name get the address.
			WeakReferenceMessenger.Default.Send(SelectedAddress, CallViewModelType.Name);
			_navigationService.Remove(this);
		}

		/// <summary>
		/// Only the first two characters are compared: "서울" or "서울시" becomes "서울특별시", a value
		/// shorter than two characters comes back unchanged, and so does an unknown prefix. A full
		/// name such as "서울특별시" maps to itself.
		/// </summary>
		private string ConvertCityDoFullName(string cityDo)
		{
			if (string.IsNullOrEmpty(cityDo) || cityDo.Length < 2)
			{
				return cityDo;
			}

			return cityDo.Substring(0, 2) switch
			{
				"서울" => "서울특별시",
				"부산" => "부산광역시",
				"대구" => "대구광역시",
				"인천" => "인천광역시",
				"광주" => "광주광역시",
				"대전" => "대전광역시",
				"울산" => "울산광역시",
				"세종" => "세종특별자치시",
				"경기" => "경기도",
				"강원" => "강원특별자치도",
				"충북" => "충청북도",
				"충남" => "충청남도",
				"전북" => "전북특별자치도",
				"전남" => "전라남도",
				"경북" => "경상북도",
				"경남" => "경상남도",
				"제주" => "제주특별자치도",
				_ => cityDo
			};
		}

		private static readonly ILog _logger = LogManager.GetLogger(typeof(SearchAddressViewModel));
    }
}
