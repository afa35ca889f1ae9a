using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace TallerRaldevoApp.Renderers
{
    /// <summary>
    /// Acción del botón del ojo: cada pulsación muestra u oculta la contraseña y cambia el icono.
    /// La entrada de la contraseña enlaza su IsPassword con HidePassword.
    /// </summary>
    public class CustomEntryCellRenderer : TriggerAction<ImageButton>, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string ShowIcon { get; set; }
        public string HideIcon { get; set; }

        private bool _HidePassword = true;
        public bool HidePassword
        {
            get => _HidePassword;
            set
            {
                _HidePassword = value;
                OnPropertyChanged();
            }
        }

        protected override void Invoke(ImageButton sender)
        {
            HidePassword = !HidePassword;
            sender.Source = HidePassword ? HideIcon : ShowIcon;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
