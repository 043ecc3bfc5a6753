/*
 * Builds the main menu page in code: a logo header, two rows of three tiles, a footer of four
 * smaller tiles, a version line, and a busy overlay over the scrollable content. Each tile's tap
 * runs a command named on App.Locator.Main, which also hears when the page appears and disappears.
 */
using TicketScanner.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TicketScanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        private Grid Grid_Main;
        private StackLayout Button_DodajPlik;
        private StackLayout Button_SkanujPlik;
        private StackLayout Button_Stat;
        private StackLayout Button_WczytanePliki;
        private StackLayout Button_WyslijPlik;
        private StackLayout Button_Ustawienia;
        private StackLayout Button_PelnaWersja;
        private StackLayout Button_Pomoc;
        private StackLayout Button_MagazynDlaAndroid;
        private Image Image_Warehouse;
        private StackLayout Button_SelvarioScanner;

        public MainPage()
        {
            InitializeComponent();
            // Bindings made while the tree is built resolve once this view model is assigned.
            BindingContext = App.Locator.Main;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.Main.OnViewAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Locator.Main.OnViewDisappearing();
        }

        /// <summary>
        /// The progress overlay is added after the scroll view in the same cell, so it draws on top
        /// while ProgressBarIsVisible is true.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.FromRgb(242, 242, 242);
            NavigationPage.SetHasNavigationBar(this, false);

            var header = new Grid
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            header.Children.Add(new Image
            {
                Margin = new Thickness(0),
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.White,
                Source = ImageResource("TicketScanner.Graphics.selvario_ts.png")
            });

            Button_DodajPlik = CreateTile("DodajPlikCommand", "TicketScanner.Graphics.nowy_plik.png", AppResources.LabelDodajPlik,
                80, NamedSize.Small, LayoutOptions.CenterAndExpand, LayoutOptions.Center);
            Button_SkanujPlik = CreateTile("SkanujPlikCommand", "TicketScanner.Graphics.zxinglib_icon.png", AppResources.LabelSkanujPlik,
                80, NamedSize.Small, LayoutOptions.CenterAndExpand, LayoutOptions.Center);
            Button_Stat = CreateTile("StatPlikCommand", "TicketScanner.Graphics.podglad_danych.png", AppResources.LabelStat,
                80, NamedSize.Small, LayoutOptions.CenterAndExpand, LayoutOptions.Center);

            var firstRow = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            firstRow.Children.Add(Button_DodajPlik, 0, 0);
            firstRow.Children.Add(Button_SkanujPlik, 1, 0);
            firstRow.Children.Add(Button_Stat, 2, 0);

            Button_WczytanePliki = CreateTile("WczytanePlikiCommand", "TicketScanner.Graphics.przeglad_plikow.png", AppResources.LabelPlikiZKodami,
                80, NamedSize.Small, LayoutOptions.CenterAndExpand, LayoutOptions.Center);
            Button_WyslijPlik = CreateTile("WyslijPlikCommand", "TicketScanner.Graphics.wyeksportuj_plik.png", AppResources.LabelWyslijPlik,
                80, NamedSize.Small, LayoutOptions.CenterAndExpand, LayoutOptions.Center);
            Button_Ustawienia = CreateTile("UstawieniaCommand", "TicketScanner.Graphics.ustawienia.png", AppResources.LabelUstawienia,
                80, NamedSize.Small, LayoutOptions.CenterAndExpand, LayoutOptions.Center);

            var secondRow = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            secondRow.Children.Add(Button_WczytanePliki, 0, 0);
            secondRow.Children.Add(Button_WyslijPlik, 1, 0);
            secondRow.Children.Add(Button_Ustawienia, 2, 0);

            var menu = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(10) },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            menu.Children.Add(firstRow, 0, 0);
            menu.Children.Add(secondRow, 0, 2);

            var separator = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = Color.FromRgb(227, 227, 227)
            };

            Button_PelnaWersja = CreateTile("PelnaWersjaCommand", "TicketScanner.Graphics.ic_launcher.png", AppResources.LabelPelnaWersja,
                48, NamedSize.Micro, LayoutOptions.Center, LayoutOptions.FillAndExpand);
            Button_PelnaWersja.SetBinding(VisualElement.IsVisibleProperty, "PelnaWersjaWidoczne");
            Button_Pomoc = CreateTile("PomocCommand", "TicketScanner.Graphics.ic_help.png", AppResources.LabelPomoc,
                48, NamedSize.Micro, LayoutOptions.Center, LayoutOptions.FillAndExpand);
            Button_MagazynDlaAndroid = CreateTile("MagazynDlaAndroidCommand", "TicketScanner.Graphics.lomagwarehouse.png", AppResources.LabebSelvarioWarehouse,
                48, NamedSize.Micro, LayoutOptions.Center, LayoutOptions.FillAndExpand);
            Button_MagazynDlaAndroid.IsVisible = true;
            Image_Warehouse = (Image)Button_MagazynDlaAndroid.Children[0];
            Button_SelvarioScanner = CreateTile("SelvarioScannerCommand", "TicketScanner.Graphics.SelvarioScanner.png", AppResources.LabelSelvarioScanner,
                48, NamedSize.Micro, LayoutOptions.Center, LayoutOptions.FillAndExpand);
            Button_SelvarioScanner.IsVisible = true;

            var footer = new Grid
            {
                BackgroundColor = Color.FromRgb(242, 242, 242),
                Padding = new Thickness(10, 0, 10, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            footer.Children.Add(Button_PelnaWersja, 0, 0);
            footer.Children.Add(Button_Pomoc, 1, 0);
            footer.Children.Add(Button_MagazynDlaAndroid, 3, 0);
            footer.Children.Add(Button_SelvarioScanner, 2, 0);

            var versionValue = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold
            };
            versionValue.SetBinding(Label.TextProperty, "WersjaProgramu");

            var version = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(0, 10, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        TextColor = Color.Black,
                        Text = AppResources.LabelWersja
                    },
                    versionValue
                }
            };

            var body = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(65, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(2) },
                    new RowDefinition { Height = new GridLength(25, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(10, GridUnitType.Star) }
                }
            };
            body.Children.Add(menu, 0, 0);
            body.Children.Add(separator, 0, 1);
            body.Children.Add(footer, 0, 2);
            body.Children.Add(version, 0, 3);

            var content = new Grid
            {
                BackgroundColor = Color.FromRgb(242, 242, 242),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(120) },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            content.Children.Add(header, 0, 0);
            content.Children.Add(body, 0, 1);

            var progressText = new Label
            {
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            progressText.SetBinding(Label.TextProperty, "ProgressBarText");

            var progress = new Grid
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 180),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        Children =
                        {
                            new ActivityIndicator
                            {
                                Color = Color.FromRgb(190, 14, 25),
                                IsRunning = true,
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center
                            },
                            new Label
                            {
                                Text = AppResources.LabelProszeCzekac,
                                TextColor = Color.White,
                                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                                HorizontalOptions = LayoutOptions.Center,
                                VerticalOptions = LayoutOptions.Center
                            },
                            progressText
                        }
                    }
                }
            };
            progress.SetBinding(VisualElement.IsVisibleProperty, "ProgressBarIsVisible");

            Grid_Main = new Grid
            {
                Children =
                {
                    new ScrollView { Content = content },
                    progress
                }
            };

            Content = Grid_Main;
        }

        /// <summary>
        /// imageSize sets both width and height, 80 in the menu rows and 48 in the footer.
        /// </summary>
        private static StackLayout CreateTile(string commandPath, string imageResource, string text, double imageSize,
            NamedSize fontSize, LayoutOptions tileOptions, LayoutOptions labelOptions)
        {
            var tile = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = tileOptions
            };

            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            // The command receives the tapped tile itself as its parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(".", source: tile));
            tile.GestureRecognizers.Add(tap);

            tile.Children.Add(new Image
            {
                Margin = new Thickness(0),
                WidthRequest = imageSize,
                HeightRequest = imageSize,
                Source = ImageResource(imageResource),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });

            tile.Children.Add(new Label
            {
                Text = text,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = Device.GetNamedSize(fontSize, typeof(Label)),
                TextColor = Color.Black,
                HorizontalOptions = labelOptions,
                HorizontalTextAlignment = TextAlignment.Center
            });

            return tile;
        }

        private static ImageSource ImageResource(string source)
        {
            // ProvideValue never reads the service provider, so null is passed.
            return (ImageSource)new ImageResourceExtension { Source = source }.ProvideValue(null);
        }
    }
}
