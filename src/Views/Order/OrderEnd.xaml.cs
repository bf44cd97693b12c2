/*
 * Collects the delivery details for an order and sends it to the server. The constructor first
 * pins a fixed default point. It then starts a device position lookup and a download of regions,
 * and a long press on the map moves the pin. Choosing a region fills the city picker and records
 * the region id; choosing a city records both ids. Complete_process needs an address, a city and a
 * region. It posts the order with the user id, and on success empties the local OrderItem table
 * and returns to the menu. Messages are in Arabic when the current culture is "ar-SA" and in
 * English otherwise.
 */
using DravaRex.CustomControls;
using DravaRex.Models;
using DravaRex.Services;
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.LocalNotifications;
using Xamarin.Forms.GoogleMaps;
using Region = DravaRex.Models.Region;

namespace DravaRex.Views.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderEnd : ContentPage
    {
        /// <summary>
        /// The Order passed to the constructor. The map and picker handlers write coordinates and
        /// ids into it, and Complete_process adds the address, notes and user id before posting it.
        /// </summary>
        private Models.Order order { get; set; }
        /// <summary>
        /// Null until getCitysData finishes. p_list's items are built from this list in the same
        /// order, so p_list.SelectedIndex indexes straight into it.
        /// </summary>
        List<Region> list_Data;
        /// <summary>
        /// Cities of the selected region, in the same order as c_list's items, so
        /// c_list.SelectedIndex indexes into it.
        /// </summary>
        List<City> cities_Data;

        public OrderEnd(Models.Order order)
        {
            try
            {
                InitializeComponent();
                this.order = order;
                // Runs before the GPS lookup, so the order carries coordinates even if geolocation
                // is off or the lookup fails. A successful getLocation overwrites them.
                getLoc(24.739143, 46.8842807);
                frame.BackgroundColor = Color.FromRgba(256, 256, 256, 0.59);
                // Only the exact name "ar-SA" switches the layout to right to left; another Arabic
                // culture such as "ar-EG" stays left to right.
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                {
                    FlowDirection = FlowDirection.RightToLeft;
                }
                else
                {
                    FlowDirection = FlowDirection.LeftToRight;
                }

                MyMap.MapLongClicked += MyMap_MapLongClicked;
                // getLocation and getCitysData are async void and are not awaited. The constructor
                // returns before the position or the regions arrive, and their errors never reach
                // the catch here.
                getLocation();
                getCitysData();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Replaces every pin with one labelled "Location" and zooms to a 50 m radius around it.
        /// The constructor and the long press both call this, so the latest of these calls or of
        /// getLocation decides the stored coordinates.
        /// </summary>
        private void getLoc(double lat, double lng)
        {
            try
            {
                MyMap.Pins.Clear();
                MyMap.Pins.Add(new Pin()
                {

                    Position = new Position(lat, lng),
                    Label = "Location",
                    Type = PinType.Place,
                });
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(lat, lng), Distance.FromMeters(50)), true);
                // The coordinates are sent as text with a point for the decimals, whatever the
                // current culture.
                order.map_lat = lat.ToString(CultureInfo.InvariantCulture);
                order.map_lng = lng.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Lets the user correct the position by pressing and holding the intended point, which
        /// moves the pin and the order's coordinates there.
        /// </summary>
        private void MyMap_MapLongClicked(object sender, MapLongClickedEventArgs e)
        {
            getLoc(e.Point.Latitude, e.Point.Longitude);
        }
        private async void getLocation()
        {
            try
            {
                // With geolocation disabled the method returns before any other check, so the
                // default pin and coordinates stay in place.
                if (!CrossGeolocator.Current.IsGeolocationEnabled)
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an GPS connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال GPS", TimeSpan.FromSeconds(5));

                    return;
                }
                // The position request is only made while connected. Otherwise a toast asks for an
                // Internet connection and the default coordinates stay.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    var locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 50;
                    // Waits up to 10000 ms for a fix. A timeout or any other failure goes to the
                    // catch below, which shows the GPS message.
                    var pos = await locator.GetPositionAsync(TimeSpan.FromMilliseconds(10000));

                    MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(pos.Latitude, pos.Longitude), Distance.FromMeters(50)), true);
                    // The default "Location" pin is replaced by "Current".
                    MyMap.Pins.Clear();
                    MyMap.Pins.Add(new Pin()
                    {

                        Position = new Position(pos.Latitude, pos.Longitude),
                        Label = "Current",
                        Type = PinType.Place,

                    });
                    order.map_lat = pos.Latitude.ToString(CultureInfo.InvariantCulture);
                    order.map_lng = pos.Longitude.ToString(CultureInfo.InvariantCulture);

                    // The map type and visibility are only set after a position arrives; the other
                    // paths leave them as they were.
                    MyMap.MapType = MapType.Street;

                    MyMap.IsVisible = true;
                }
                else
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));
                }

            }
            catch (Exception)
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    UserDialogs.Instance.Toast("Make sure you have an GPS connection", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("تاكد من وجود اتصال GPS", TimeSpan.FromSeconds(5));
            }
        }
        /// <summary>
        /// Changing the city also rereads the region index. A new region empties the city list,
        /// which raises this with -1; that is left to pickQuestion_SelectedIndexChanged.
        /// </summary>
        private void c_list_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (p_list.SelectedIndex < 0 || c_list.SelectedIndex < 0)
                return;
            // Appending "" turns each numeric id into its string form, the form Complete_process
            // checks with IsNullOrEmpty.
            order.place_Id = list_Data[p_list.SelectedIndex].ID + "";
            order.cityId = cities_Data[c_list.SelectedIndex].cityId + "";

        }
        private void pickQuestion_SelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                var item = sender as Picker;
                // The sender is the region picker. Rebuilding c_list's ItemsSource from
                // cities_Data keeps its indexes aligned with cities_Data.
                cities_Data = list_Data[item.SelectedIndex].Cities;
                c_list.ItemsSource = cities_Data.Select(x => x.cityName).ToList();


                order.place_Id = list_Data[p_list.SelectedIndex].ID + "";
                // Clearing cityId stops a city from the previous region from being submitted.
                // Complete_process rejects the order until a city of the new region is chosen.
                order.cityId = "";
            }
            catch (Exception)
            {
            }

        }
        private async void getCitysData()
        {
            try
            {
                // Without a connection nothing is shown and list_Data stays null, so the region
                // picker stays empty.
                if (CrossConnectivity.Current.IsConnected == true)
                {
                    var api = new ApiService();
                    // The server's order of regions becomes the picker's order, which the index
                    // lookups in the selection handlers rely on.
                    list_Data = await api.GetList<Region>("Places", "");

                    p_list.ItemsSource = list_Data.Select(x => x.Name).ToList();
                }
            }
            catch (Exception)
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                    UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("Error : Try again later", TimeSpan.FromSeconds(5));
            }
        }
        private async void Complete_process(object sender, EventArgs e)
        {
            // Address, city and region are required; Notes is optional and is copied as it is,
            // even when empty.
            if (!String.IsNullOrEmpty(address.Text) && !String.IsNullOrEmpty(order.cityId) && !String.IsNullOrEmpty(order.place_Id))
            {
                order.address = address.Text;
                order.Notes = Notes.Text;
            }
            else
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    UserDialogs.Instance.Toast("Make sure the data is complete", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("تاكد من إكمال البيانات", TimeSpan.FromSeconds(5));
                return;
            }
            if (CrossConnectivity.Current.IsConnected == true)
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    UserDialogs.Instance.ShowLoading("Please Wait ...");
                else
                    UserDialogs.Instance.ShowLoading("إنتظر من فضلك");

                var api = new ApiService();
                // The user id is read from UserData at submit time, not when the page was created.
                order.IdUser = Models.UserData.Id_User;
                // The server answers with a bool; only true counts as an accepted order.
                if (await api.GetOneWithPost<bool, Models.Order>(order, "order", "add"))
                {
                    // The local OrderItem table is dropped only after the server accepts the
                    // order, so a failed post leaves the items in place.
                    SqliteService.DropTable<OrderItem>();
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                        UserDialogs.Instance.Toast("Successfully  Complete process", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("تمت العملية بنجاح", TimeSpan.FromSeconds(5));
                    UserDialogs.Instance.HideLoading();
                    // Replacing MainPage with a new NavigationPage drops the whole navigation
                    // stack, this page included.
                    Application.Current.MainPage = new NavigationPage(new menu());
                }
                else
                {
                    if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "ar-SA")
                        UserDialogs.Instance.Toast("حدث خطأ حاول مرة أخرى !!!!", TimeSpan.FromSeconds(5));
                    else
                        UserDialogs.Instance.Toast("Error : Try again later !!!!", TimeSpan.FromSeconds(5));
                    // On a rejected post the page and everything entered stay, so the user can try
                    // again.
                    UserDialogs.Instance.HideLoading();
                }


            }
            else
            {
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name != "ar-SA")
                    UserDialogs.Instance.Toast("Make sure you have an Internet connection", TimeSpan.FromSeconds(5));
                else
                    UserDialogs.Instance.Toast("تاكد من وجود اتصال إنترنت", TimeSpan.FromSeconds(5));

                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
