/*
 * Drives the home screen, where the user records start, pause, resume and stop actions against a
 * plate and sees the day's actions, keeping the button images and enable flags in step with the
 * latest action. UploadPlates fills the plate list. TodayActions fetches the day's actions, stores
 * the first entry's type and job id in _LastAction and _LastActionWorkId, and calls LastAction to
 * turn that type into button state. Each command asks for confirmation, sends an action code
 * through RegistrarAccion (1 start, 2 pause, 3 resume, 4 stop, 5 stop with the repair completed),
 * sets the flags locally, then reloads through TodayActions so the state is rebuilt from the
 * service's list. DoCloseSession clears the stored credentials and swaps the page for Login.
 */
using Acr.UserDialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TallerRaldevoApp.RestServices;
using TallerRaldevoApp.Response;
using TallerRaldevoApp.Static;
using TallerRaldevoApp.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TallerRaldevoApp.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        private readonly INavigation navigation;
        /// <summary>
        /// Each view model creates its own service instance; every network call below goes through
        /// it.
        /// </summary>
        private readonly IRegistroTallerRaldevoApi dataService = new RegistroTallerRaldevoApiService();

        private string _PlayImg;
        public string PlayImg
        {
            get => _PlayImg;
            set => SetPropertyValue(ref _PlayImg, value);
        }

        /// <summary>
        /// Shown until TodayActions finds an open job, when it becomes that job's plate and short
        /// task name.
        /// </summary>
        private string _PickerTitle = "ELEGIR MATRÍCULA";
        public string PickerTitle
        {
            get => _PickerTitle;
            set => SetPropertyValue(ref _PickerTitle, value);
        }

        private string _PauseImg;
        public string PauseImg
        {
            get => _PauseImg;
            set => SetPropertyValue(ref _PauseImg, value);
        }

        private string _StopImg;
        public string StopImg
        {
            get => _StopImg;
            set => SetPropertyValue(ref _StopImg, value);
        }

        private string _ResumeImg;
        public string ResumeImg
        {
            get => _ResumeImg;
            set => SetPropertyValue(ref _ResumeImg, value);
        }

        private string _Comments;
        public string Comments
        {
            get => _Comments;
            set => SetPropertyValue(ref _Comments, value);
        }

        /// <summary>
        /// Starts at 4 so LastAction falls into its default branch (nothing started: only play
        /// enabled) until TodayActions loads a real type. 4 and 5 both mean the last job was
        /// stopped.
        /// </summary>
        private int _LastAction = 4;
        /// <summary>
        /// Bound plate list; UploadPlates appends to it and nothing in this class clears it.
        /// </summary>
        private ObservableCollection<PlateResponse> _Plate = new ObservableCollection<PlateResponse>();
        public ObservableCollection<PlateResponse> Plate
        {
            get => _Plate;
            set => SetPropertyValue(ref _Plate, value);
        }

        private ObservableCollection<ActionsResponse> _Actions = new ObservableCollection<ActionsResponse>();
        public ObservableCollection<ActionsResponse> Actions
        {
            get => _Actions; set => SetPropertyValue(ref _Actions, value);
        }

        private bool _Started;
        public bool Started
        {
            get => _Started;
            set => SetPropertyValue(ref _Started, value);
        }

        private bool _IsPause;
        public bool IsPause
        {
            get => _IsPause;
            set => SetPropertyValue(ref _IsPause, value);
        }

        private bool _CanPlay;
        public bool CanPlay
        {
            get => _CanPlay;
            set => SetPropertyValue(ref _CanPlay, value);
        }

        private bool _CanPause;
        public bool CanPause
        {
            get => _CanPause;
            set => SetPropertyValue(ref _CanPause, value);
        }

        private bool _CanResume;
        public bool CanResume
        {
            get => _CanResume;
            set => SetPropertyValue(ref _CanResume, value);
        }

        private bool _CanStop;
        public bool CanStop
        {
            get => _CanStop;
            set => SetPropertyValue(ref _CanStop, value);
        }

        /// <summary>
        /// Job id of the first action from TodayActions; pause, resume and stop fall back to it
        /// when no plate is selected, so an open job can be acted on without choosing its plate
        /// again.
        /// </summary>
        private int _LastActionWorkId;

        /// <summary>
        /// Read directly by the commands: play refuses to run without it, the other commands use
        /// its id in place of _LastActionWorkId.
        /// </summary>
        private PlateResponse _SelectedPlate;

        public PlateResponse SelectedPlate { get => _SelectedPlate; set => SetPropertyValue(ref _SelectedPlate, value); }

        public HomeViewModel()
        {
        }

        /// <summary>
        /// Loads the plates the user can pick from. Results are added on top of whatever the
        /// collection holds, so a second call adds the same entries again.
        /// </summary>
        public async Task UploadPlates()
        {
            try
            {
                CheckConnection();
                var Plates = await dataService.UploadWorks();

                // An empty result leaves the list untouched.
                if (Plates.Count > 0)
                {
                    foreach (var plate in Plates)
                    {
                        Plate.Add(plate);
                    }
                }
            }
            catch (NoInternetConnectionException ex)
            {
                // Any other failure falls into the empty catch below and leaves the list as it
                // was, with no message.
                await Application.Current.MainPage.DisplayAlert("¡Cuidado!", "¡No tienes conexión a internet!", "Aceptar");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads today's actions and derives the whole button state from the first entry, so
        /// every command ends by calling it to replace its locally set flags with what the service
        /// reports.
        /// </summary>
        public async Task TodayActions()
        {
            try
            {
                CheckConnection();
                var Actions = await dataService.GetActions();

                // The null check on the first entry guards the reads of tipoAccion and idtrabajo
                // just below; an empty list skips to the else branch, where LastAction runs with
                // the previous _LastAction.
                if (Actions.Count > 0 && Actions[0] != null)
                {
                    // The first entry is taken as the current state; the rest are only listed.
                    _LastAction = Actions.First().tipoAccion;
                    _LastActionWorkId = Actions.First().idtrabajo;

                    // Types 4 and 5 close the job, so the title only names a plate while a job is
                    // open; after a stop it keeps the text it had.
                    if (_LastAction != 4 && _LastAction != 5)
                    {
                        PickerTitle = Actions.First().matricula +" "+ Actions.First().nombreCortoTarea;
                    }
                    
                    // Button state is set before the list is rebuilt, so a failure while
                    // formatting or adding items still leaves the buttons matching the latest
                    // action.
                    LastAction();

                    // Cleared before refilling so repeated reloads don't duplicate entries, unlike
                    // Plate.
                    this.Actions.Clear();                    

                    // Each item gets an icon for its type and its instante rewritten by
                    // formatDate; the items are mutated in place before being added.
                    foreach (var item in Actions)
                    {
                        switch (item.tipoAccion)
                        {
                            case 1:
                                item.actionImg = "ico_play01.png";
                                item.instante = formatDate(item.instante);
                                this.Actions.Add(item);
                                break;
                            case 2:
                                item.actionImg = "ico_pause01.png";
                                item.instante = formatDate(item.instante);
                                this.Actions.Add(item);
                                break;
                            case 3:
                                item.actionImg = "ico_restart01.png";
                                item.instante = formatDate(item.instante);
                                this.Actions.Add(item);
                                break;
                            // Covers 4, 5 and any other code, all shown with the stop icon.
                            default:
                                item.actionImg = "ico_stop01.png";
                                item.instante = formatDate(item.instante);
                                this.Actions.Add(item);
                                break;
                        }
                    }
                }
                else
                {
                    // With no actions today, the state comes from the current _LastAction, which
                    // is 4 on a fresh instance and so gives the idle layout.
                    LastAction();
                }
            }
            catch (NoInternetConnectionException ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡Cuidado!", "¡No tienes conexión a internet!", "Aceptar");
            }
            catch (Exception)
            {
                // Failures here show an alert, unlike UploadPlates, which stays silent.
                await Application.Current.MainPage.DisplayAlert("Error", "No se han podido cargar las acciones de hoy", "Aceptar");
            }
        }

        /// <summary>
        /// Each command is created once on first read and cached, so bindings always get the same
        /// instance.
        /// </summary>
        private ICommand _DoCloseSession;

        public ICommand DoCloseSession =>

            _DoCloseSession ?? (_DoCloseSession = new Command(async () => await DoCloseSessionCommandExecute()));

        private ICommand _DoPlayCommand;

        public ICommand DoPlayCommand =>

            _DoPlayCommand ?? (_DoPlayCommand = new Command(async () => await DoPlayCommandExecute()));

        private ICommand _DoPauseCommand;

        public ICommand DoPauseCommand =>

            _DoPauseCommand ?? (_DoPauseCommand = new Command(async () => await DoPauseCommandExecute()));

        private ICommand _DoResumeCommand;

        public ICommand DoResumeCommand =>

            _DoResumeCommand ?? (_DoResumeCommand = new Command(async () => await DoResumeCommandExecute()));

        private ICommand _DoStopCommand;

        public ICommand DoStopCommand =>

            _DoStopCommand ?? (_DoStopCommand = new Command(async () => await DoStopCommandExecute()));

        /// <summary>
        /// Logs out by blanking the stored credentials and marking auto login off, then replaces
        /// this page with Login.
        /// </summary>
        private async Task DoCloseSessionCommandExecute()
        {
            try
            {
                IsBusy = true;
                // user_auto is set to "KO" so the LoginViewModel constructor, which requires "OK"
                // and non-blank name and password, won't log in again by itself.
                await Xamarin.Essentials.SecureStorage.SetAsync("user_pass", "");
                await Xamarin.Essentials.SecureStorage.SetAsync("user_name", "");
                await Xamarin.Essentials.SecureStorage.SetAsync("user_auto", "KO");

                // Push first and then remove the page just below the new top, so Back can't return
                // to this screen. With three pages on the stack, the one at index 1 is removed.
                await Application.Current.MainPage.Navigation.PushAsync(new Login());
                Application.Current.MainPage.Navigation.RemovePage(
                   Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 2]);

                IsBusy = false;
            }
            catch (Exception ex)
            {
                // On any failure during logout IsBusy is still reset here, since the try block's
                // reset was skipped.
                CloseSession("200", ex.ToString(), "Login");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Starts an activity on the selected plate. Cancelling the dialog does nothing, and play
        /// is the only command that refuses to run without a selected plate.
        /// </summary>
        private async Task DoPlayCommandExecute()
        {
            try
            {
                if(await Application.Current.MainPage.DisplayAlert("Iniciar", "Se va a iniciar la actividad.", "Aceptar", "Cancelar"))
                {
                    if (_SelectedPlate != null)
                    {
                        CheckConnection();
                        // If the service rejects the action, RegistrarAccion throws, so none of
                        // the state below changes and the generic error alert is shown.
                        await RegistrarAccion(_SelectedPlate.id, 1, Comments);

                        // Comments is sent with the action and then cleared so the next action
                        // starts with an empty note.
                        Comments = "";
                        PlayImg = "ico_play01.png";
                        PauseImg = "ico_pause01.png";
                        StopImg = "ico_stop01.png";
                        CanPlay = false;
                        CanPause = true;
                        CanStop = true;
                        Started = true;

                        // Replaces the flags just set with those derived from the reloaded list.
                        await TodayActions();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", "Debe seleccionar una matrícula", "Aceptar");
                    }
                }
            }
            catch (NoInternetConnectionException ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡Cuidado!", "¡No tienes conexión a internet!", "Aceptar");
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "No se ha podido registrar la acción", "Aceptar");
            }
        }

        /// <summary>
        /// Pauses the open job. The connection check runs before the plate check, so it applies to
        /// both the selected-plate and fallback paths.
        /// </summary>
        private async Task DoPauseCommandExecute()
        {
            try
            {
                if (await Application.Current.MainPage.DisplayAlert("Parar", "Se va a pausar la actividad.", "Aceptar", "Cancelar"))
                {
                    CheckConnection();
                    
                    if(_SelectedPlate!= null)
                    {
                        await RegistrarAccion(_SelectedPlate.id, 2, Comments);
                        Comments = "";
                    }
                    else
                    {
                        // No plate chosen: the job id from the last TodayActions load is used; on
                        // a fresh instance it is still 0.
                        await RegistrarAccion(_LastActionWorkId, 2, Comments);
                        Comments = "";
                    }
                    // CanResume is left to the TodayActions reload, whose LastAction sets it to
                    // true for type 2.
                    ResumeImg = "ico_restart01.png";
                    StopImg = "ico_stop02.png";
                    CanPause = false;
                    CanStop = false;
                    IsPause = true;

                    // The reload makes LastAction's case 2 the final word on the pause layout.
                    await TodayActions();
                }
            }
            catch (NoInternetConnectionException ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡Cuidado!", "¡No tienes conexión a internet!", "Aceptar");
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "No se ha podido registrar la acción", "Aceptar");
            }
        }

        /// <summary>
        /// Resumes a paused job with code 3, using the same plate-or-last-job choice as pause.
        /// </summary>
        private async Task DoResumeCommandExecute()
        {
            try
            {
                if (await Application.Current.MainPage.DisplayAlert("Reanudar", "Se va a reanudar la actividad.", "Aceptar", "Cancelar"))
                {
                    CheckConnection();

                    if (_SelectedPlate != null)
                    {
                        await RegistrarAccion(_SelectedPlate.id, 3, Comments);
                        Comments = "";
                    }
                    else
                    {
                        await RegistrarAccion(_LastActionWorkId, 3, Comments);
                        Comments = "";
                    }

                    // Restores the running layout; the reload then applies LastAction's case 3,
                    // which matches it.
                    PauseImg = "ico_pause01.png";
                    StopImg = "ico_stop01.png";
                    CanPause = true;
                    CanStop = true;
                    IsPause = false;

                    await TodayActions();
                }
            }
            catch (NoInternetConnectionException ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡Cuidado!", "¡No tienes conexión a internet!", "Aceptar");
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "No se ha podido registrar la acción", "Aceptar");
            }
        }

        /// <summary>
        /// Stops the job after two dialogs: cancelling the first aborts, and the second decides the
        /// code sent.
        /// </summary>
        private async Task DoStopCommandExecute()
        {
            try
            {
                if (await Application.Current.MainPage.DisplayAlert("Detener", "Se va a parar la actividad.", "Aceptar", "Cancelar"))
                {
                    // This question is asked before the connection check, so the user answers it
                    // even when offline.
                    var answer = await Application.Current.MainPage.DisplayAlert("Finalizar", "¿Se ha completado la reparación?", "Sí", "No");
                    CheckConnection();
                    
                    // "No" records 4 (stopped, not finished); "Sí" records 5 (repair completed).
                    // Either way the job id comes from the selected plate if there is one, else
                    // from the last loaded job.
                    if(!answer)
                    {
                        if (_SelectedPlate != null)
                        {
                            await RegistrarAccion(_SelectedPlate.id, 4, Comments);
                            Comments = "";
                        }
                        else
                        {
                            await RegistrarAccion(_LastActionWorkId, 4, Comments);
                            Comments = "";
                        }
                    }
                    else
                    {
                        if (_SelectedPlate != null)
                        {
                            await RegistrarAccion(_SelectedPlate.id, 5, Comments);
                            Comments = "";
                        }
                        else
                        {
                            await RegistrarAccion(_LastActionWorkId, 5, Comments);
                            Comments = "";
                        }
                    }

                    // Both stop codes lead to the same idle layout, which matches LastAction's
                    // default branch.
                    PlayImg = "ico_play01.png";
                    PauseImg = "ico_pause02.png";
                    StopImg = "ico_stop02.png";
                    ResumeImg = "ico_restart01.png";
                    CanPlay = true;
                    CanPause = false;
                    CanResume = false;
                    CanStop = false;
                    IsPause = false;
                    Started = false;

                    // After the reload, the first action is 4 or 5, so PickerTitle keeps its
                    // previous text.
                    await TodayActions();
                }
            }
            catch (NoInternetConnectionException ex)
            {
                await Application.Current.MainPage.DisplayAlert("¡Cuidado!", "¡No tienes conexión a internet!", "Aceptar");
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "No se ha podido registrar la acción", "Aceptar");
            }
        }

        /// <summary>
        /// Sends the action; the service wrapper answers any failure with Result false, so that
        /// is thrown here and the command's catch tells the user before anything else changes.
        /// </summary>
        private async Task RegistrarAccion(int idTrabajo, int idTipoAccion, string observaciones)
        {
            if (!(await dataService.AddActions(idTrabajo, idTipoAccion, observaciones)).Result)
            {
                throw new InvalidOperationException("El servicio no ha registrado la acción");
            }
        }

        /// <summary>
        /// Rewrites a service timestamp for display, dropping seconds and the offset. The result is
        /// an empty pattern match or the default value when parsing fails.
        /// </summary>
        private string formatDate(string initialDate)
        {
            // The return value of TryParseExact is ignored; on a mismatch dateTime keeps the
            // default DateTimeOffset and that value is formatted. A null provider means the
            // current culture's format info.
            DateTimeOffset.TryParseExact(initialDate, "yyyy-MM-ddTHH:mm:sszzz",
                null, System.Globalization.DateTimeStyles.None, out DateTimeOffset dateTime);
            // Output pattern: four-digit year, month and day with slashes, then 24-hour hours and
            // minutes.
            return dateTime.ToString("yyyy/MM/dd HH:mm");
        }

        /// <summary>
        /// Maps the last action type to the full set of image and enable flags; every branch sets
        /// all ten properties, so no earlier state leaks through.
        /// </summary>
        private void LastAction()
        {
            // 1 and 3 both mean running (pause and stop enabled); 2 means paused (only resume
            // enabled); anything else means idle (only play enabled).
            switch (_LastAction)
            {
                case 1:
                    PlayImg = "ico_play01.png";
                    PauseImg = "ico_pause01.png";
                    StopImg = "ico_stop01.png";
                    ResumeImg = "ico_restart01.png";
                    CanPlay = false;
                    CanPause = true;
                    CanResume = false;
                    CanStop = true;
                    IsPause = false;
                    Started = true;
                    break;
                // Paused: only resume is enabled, and Started stays true because the job is still
                // open.
                case 2:
                    PlayImg = "ico_play01.png";
                    PauseImg = "ico_pause02.png";
                    StopImg = "ico_stop02.png";
                    ResumeImg = "ico_restart01.png";
                    CanPlay = false;
                    CanPause = false;
                    CanResume = true;
                    CanStop = false;
                    IsPause = true;
                    Started = true;
                    break;
                case 3:
                    PlayImg = "ico_play01.png";
                    PauseImg = "ico_pause01.png";
                    StopImg = "ico_stop01.png";
                    ResumeImg = "ico_restart01.png";
                    CanPlay = false;
                    CanPause = true;
                    CanResume = false;
                    CanStop = true;
                    IsPause = false;
                    Started = true;
                    break;
                // Covers 4, 5, the initial value and any unknown code.
                default:
                    PlayImg = "ico_play01.png";
                    PauseImg = "ico_pause02.png";
                    StopImg = "ico_stop02.png";
                    ResumeImg = "ico_restart01.png";
                    CanPlay = true;
                    CanPause = false;
                    CanResume = false;
                    CanStop = false;
                    IsPause = false;
                    Started = false;
                    break;
            }
        }
    }
}
