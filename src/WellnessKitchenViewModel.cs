/*
 * Loads a dated menu from a local SQLite store and a REST service, keeps it in one shared
 * observable list, and groups it by station for the chosen date and meal. LoadItemsCommand fills
 * the list. On the first load it shows the local rows, then replaces them with the full remote
 * list and stores that list. On later loads it asks only for rows newer than the newest
 * LastModified and merges them by Id. SetCurrentMenu reads MenuDate, Meal and the shared list and
 * rebuilds WellnessKitchenSelectedMenu from scratch. Changing MenuDate or Meal rebuilds nothing
 * until SetCurrentMenuCommand runs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using TigerNutrition.Current;
using Xamarin.Forms;


namespace TigerNutrition
{
    public class WellnessKitchenViewModel : BaseViewModel
    {
        /// <summary>
        /// Through ToString, these names are the exact strings used for MealOptions and Meal, so an
        /// item's Meal value must match one of them exactly to be shown.
        /// </summary>
        private enum MealOptionChoices { Breakfast, Lunch, Dinner };

        private DateTime lastRefreshed = DateTime.MinValue;

        private DateTime _MenuDate;
        /// <summary>
        /// When SetDateAndMeal sets this, it holds only a date with a midnight time, and
        /// SetCurrentMenu compares it for exact equality.
        /// </summary>
        public DateTime MenuDate
        {
            get { return _MenuDate; }
            set
            {
                _MenuDate = value;
                OnPropertyChanged("MenuDate");
            }
        }

        private DateTime _MaxMenuDate;
        public DateTime MaxMenuDate
        {
            get { return _MaxMenuDate; }
            set
            {
                _MaxMenuDate = value;
                OnPropertyChanged("MaxMenuDate");
            }
        }
        /// <summary>
        /// Together with MaxMenuDate this bounds the date picker; both are set once in the
        /// constructor, and only this lower bound depends on the platform.
        /// </summary>
        private DateTime _MinMenuDate;
        public DateTime MinMenuDate
        {
            get { return _MinMenuDate; }
            set
            {
                _MinMenuDate = value;
                OnPropertyChanged("MinMenuDate");
            }
        }

        private List<string> _MealOptions = new List<string>();
        public List<string> MealOptions
        {
            get { return _MealOptions; }
            set
            {
                _MealOptions = value;
                OnPropertyChanged("MealOptions");
            }
        }

        private string _Meal;
        public string Meal
        {
            get { return _Meal; }
            set
            {
                _Meal = value;
                OnPropertyChanged("Meal");
            }
        }

        /// <summary>
        /// Holds one titled group per station for the current selection; SetCurrentMenu assigns a
        /// new instance on every rebuild, so bindings rely on this setter's change notification.
        /// </summary>
        private ObservableCollection<ObservableCollectionWithTitle<WellnessKitchenMenuItem>> _WellnessKitchenSelectedMenu = new ObservableCollection<ObservableCollectionWithTitle<WellnessKitchenMenuItem>>();
        public ObservableCollection<ObservableCollectionWithTitle<WellnessKitchenMenuItem>> WellnessKitchenSelectedMenu
        {
            get { return _WellnessKitchenSelectedMenu; }
            set
            {
                _WellnessKitchenSelectedMenu = value;
                OnPropertyChanged("WellnessKitchenSelectedMenu");
            }
        }

        /// <summary>
        /// Shared source of every loaded item, deleted ones included; its Count decides whether
        /// ExecuteLoadItemsCommand does a full load or an incremental one.
        /// </summary>
        private ObservableCollection<WellnessKitchenMenuItem> _WellnessKitchenMenuItemsList = new ObservableCollection<WellnessKitchenMenuItem>();
        public ObservableCollection<WellnessKitchenMenuItem> WellnessKitchenMenuItemsList
        {
            get
            { return _WellnessKitchenMenuItemsList; }
            set
            {
                _WellnessKitchenMenuItemsList = value;
                OnPropertyChanged("WellnessKitchenMenuItemsList");
            }
        }

        private Command _LoadItemsCommand;
        /// <summary>
        /// Created on first access and reused afterwards, so every binding gets the same command
        /// instance.
        /// </summary>
        public Command LoadItemsCommand
        {
            get
            {
                if (_LoadItemsCommand == null)
                {
                    _LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
                }
                return _LoadItemsCommand;
            }
        }

        private Command _SetCurrentMenuCommand;
        public Command SetCurrentMenuCommand
        {
            get
            {
                if (_SetCurrentMenuCommand == null)
                {
                    _SetCurrentMenuCommand = new Command(async () => await SetCurrentMenu());
                }
                return _SetCurrentMenuCommand;
            }
        }

        public WellnessKitchenViewModel()
        {
            Title = "Wellness Kitchen";
            MaxMenuDate = DateTime.MaxValue;
            // Android allows any past date, while other platforms allow nothing before yesterday;
            // for example, if the view model is built on the 10th, the earliest date a non-Android
            // picker allows is the 9th.
            if (Device.OS == TargetPlatform.Android)
                MinMenuDate = DateTime.MinValue;
            else
                MinMenuDate = DateTime.Now.Date.AddDays(-1);
            // Added in enum order, so the options read Breakfast, Lunch, Dinner.
            MealOptions.Add(WellnessKitchenViewModel.MealOptionChoices.Breakfast.ToString());
            MealOptions.Add(WellnessKitchenViewModel.MealOptionChoices.Lunch.ToString());
            MealOptions.Add(WellnessKitchenViewModel.MealOptionChoices.Dinner.ToString());
            // Runs last, so the default date and meal are set after the options exist.
            SetDateAndMeal();
        }

        /// <summary>
        /// Picks today and a meal by the current hour: before 10 gives Breakfast, 10 through 14
        /// gives Lunch, and 15 or later gives Dinner; for example, 14:59 is hour 14, so Lunch,
        /// while 15:00 gives Dinner.
        /// </summary>
        private void SetDateAndMeal()
        {
            MenuDate = DateTime.Now.Date;
            int hour = DateTime.Now.Hour;
            if (hour < 10)
                Meal = WellnessKitchenViewModel.MealOptionChoices.Breakfast.ToString();
            else if (hour >= 10 && hour < 15)
                Meal = WellnessKitchenViewModel.MealOptionChoices.Lunch.ToString();
            else
                Meal = WellnessKitchenViewModel.MealOptionChoices.Dinner.ToString();
        }

        /// <summary>
        /// Chooses the load path by whether the list is empty; a non-empty list means an earlier
        /// load already ran, so only changes are requested.
        /// </summary>
        async Task ExecuteLoadItemsCommand()
        {
            if (WellnessKitchenMenuItemsList.Count == 0)
            {
                // The predicate accepts every row, so the whole local table is loaded and shown
                // before any network call.
                List<WellnessKitchenMenuItem> localData = Database.GetRows<WellnessKitchenMenuItem>(x => true);
                CollectionUtilities.ReplaceRange(WellnessKitchenMenuItemsList, localData);
                // Rebuilds the display from the local rows so something is visible while the
                // remote request is pending.
                await SetCurrentMenu();
                List<WellnessKitchenMenuItem> remoteData = await SyncWithRemoteServer();
                // A null or empty remote result leaves the local rows in place, and the
                // SetCurrentMenu call below redraws the same data.
                if (remoteData != null)
                    if (remoteData.Count > 0)
                    {
                        try
                        {
                            // The list is replaced before any row is written, so an exception
                            // while writing leaves the full remote set on screen with only the
                            // earlier rows stored; deleted rows are kept too and are filtered out
                            // later by SetCurrentMenu.
                            CollectionUtilities.ReplaceRange(WellnessKitchenMenuItemsList, remoteData);
                            foreach (WellnessKitchenMenuItem x in remoteData)
                                Database.InsertOrReplaceRow(x);
                        }
                        catch (Exception ex)
                        {
                            // The alert offers to copy the exception text; choosing OK puts it on
                            // the clipboard and confirms with a second alert.
                            DisplayAlert(title: "Error",
                                        message: "Whoops! Looks like there may be a problem updating to the latest Wellness Kitchen Menu.  Please send the following details to menu-support@nutrition.example (include a screenshot if possible): " + Environment.NewLine + ex.ToString(),
                                        cancel: "OK",
                                        callback: (userChoseOK) =>
                                        {
                                            if (userChoseOK)
                                            {
                                                Clipboard.SetText(ex.ToString());
                                                DisplayAlert(title: "Copied to clipboard.");
                                            }
                                        });
                        }
                    }
                await SetCurrentMenu();
            }
            else
            {
                // The list is non-empty here, so Max has items to compare; if every LastModified
                // is null, Max returns null and the sync falls back to the full download, which is
                // then merged by Id.
                DateTime? lastModified = WellnessKitchenMenuItemsList.Max(x => x.LastModified); //keep this outside of the sync task for iOS to prevent issues with .NET expression trees
                List<WellnessKitchenMenuItem> remoteData = await SyncWithRemoteServer(lastModified);
                if (remoteData != null)
                    if (remoteData.Count > 0)
                    {
                        try
                        {
                            // Remote items are matched by Id; an existing item is removed when
                            // the remote copy is marked Deleted and replaced otherwise, and an
                            // unknown Deleted item is never added.
                            foreach (WellnessKitchenMenuItem x in remoteData)
                            {
                                WellnessKitchenMenuItem existingWellnessKitchenMenuItem = WellnessKitchenMenuItemsList.FirstOrDefault(y => y.Id == x.Id);
                                if (existingWellnessKitchenMenuItem != null && x.Deleted)
                                    WellnessKitchenMenuItemsList.Remove(existingWellnessKitchenMenuItem);
                                else if (existingWellnessKitchenMenuItem != null)
                                    CollectionUtilities.Replace(WellnessKitchenMenuItemsList, existingWellnessKitchenMenuItem, x);
                                else if (!x.Deleted)
                                    WellnessKitchenMenuItemsList.Add(x);
                            }
                        }
                        catch (Exception ex)
                        {
                            DisplayAlert(title: "Error",
                            message: "Whoops! Looks like there may be a problem updating to the latest Wellness Kitchen Menu.  Please send the following details to menu-support@nutrition.example (include a screenshot if possible): " + Environment.NewLine + ex.ToString(),
                            cancel: "OK",
                            callback: (userChoseOK) =>
                            {
                                if (userChoseOK)
                                {
                                    Clipboard.SetText(ex.ToString());
                                    DisplayAlert(title: "Copied to clipboard.");
                                }
                            });
                        }

                        // Runs only when the remote result had items; otherwise the grouped menu
                        // stays as it was.
                        await SetCurrentMenu();
                    }
            }
        }

        /// <summary>
        /// With no timestamp it requests the full menu; otherwise it appends the timestamp as the
        /// lastModified query value, using the DateTime's default string conversion, which follows
        /// the current culture.
        /// </summary>
        private async Task<List<WellnessKitchenMenuItem>> SyncWithRemoteServer(DateTime? lastModified = null)
        {
            if (lastModified == null)
                return await Remote.CallRestAsync<List<WellnessKitchenMenuItem>>(@"https://api.nutrition.example/tigernutrition/api/1.1/WellnessKitchenMenu");
            else
                return await Remote.CallRestAsync<List<WellnessKitchenMenuItem>>(@"https://api.nutrition.example/tigernutrition/api/1.1/WellnessKitchenMenu" + "?lastModified=" + lastModified);
        }

        /// <summary>
        /// Grouping and image setup have separate error handlers, so a failure while grouping still
        /// lets the image step run on whatever groups were built.
        /// </summary>
        private async Task SetCurrentMenu()
        {
            try
            {
                // Cleared first so old groups disappear even if the filtering below throws before
                // the new collection is assigned.
                WellnessKitchenSelectedMenu.Clear();
                // MenuDate holds only the date part, so an item matches only if its own MenuDate
                // has a midnight time; items with a null MenuDate never match, nor do deleted ones.
                List<WellnessKitchenMenuItem> data = WellnessKitchenMenuItemsList.
                                                    Where(x => !x.Deleted).
                                                    Where(x => x.MenuDate == MenuDate).
                                                    Where(x => x.Meal == Meal).
                                                    ToList();
                // Assigning a new collection raises the property change, so bindings switch to it
                // and then see each group as it is added.
                WellnessKitchenSelectedMenu = new ObservableCollection<ObservableCollectionWithTitle<WellnessKitchenMenuItem>>();
                //group items by Station.  This will display a title for the Section.
                foreach (string s in data.Select(x => x.Station).Distinct().OrderBy(x => Strings.WellnessKitchenSortOrder.IndexOf(x)))
                {
                    List<WellnessKitchenMenuItem> filteredData = data.
                                                                Where(x => x.Station == s).
                                                                ToList();

                    if (filteredData.Count > 0)
                        WellnessKitchenSelectedMenu.Add(new ObservableCollectionWithTitle<WellnessKitchenMenuItem>(s, filteredData));
                }
            }
            catch (Exception ex)
            {
                // Only the message is shown here, with no option to copy it to the clipboard.
                DisplayAlert(title: "Menu Error",
                            message: "Whoops! Looks like there may be a problem converting the Wellness Kitchen Menu to what's displayed.  Please send the following details to menu-support@nutrition.example (include a screenshot if possible): " + Environment.NewLine + ex.ToString());
            }

            try
            {
                // Image setup is skipped while IsBusy is true.
                if (IsBusy == false)
                {
                    SetImageFiles(WellnessKitchenSelectedMenu);
                }
            }
            catch (Exception ex)
            {
                DisplayAlert(title: "Menu Error",
                            message: "Whoops! Looks like there may be a problem setting images.  Please send the following details to menu-support@nutrition.example (include a screenshot if possible): " + Environment.NewLine + ex.ToString());
            }
        }
    }
}
