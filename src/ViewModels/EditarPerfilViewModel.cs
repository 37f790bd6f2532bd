using System;
using System.Windows.Input;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using EVTANEX.Utilities;

namespace EVTANEX.ViewModels
{
    class EditarPerfilViewModel : BaseViewModel
    {
        public ICommand UpdateCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand ChooseMethodTakeImageCommand { get; }

        public EditarPerfilViewModel()
        {
            Profile = App.Profile;

            UpdateCommand = new Command(UpdateProfile);
            CancelCommand = new Command(CancelEdit);
            ChooseMethodTakeImageCommand = new Command(ChooseMethodTakeImage);
        }

        /// <summary>
        /// The app returns to the main page only after the API call succeeds, with App.Profile set
        /// to the saved profile. On any exception the user stays on this page and can try again.
        /// </summary>
        async void UpdateProfile()
        {
            try
            {
                IsBusy = true;
                await App.Api.UpdateProfile(Profile);
                App.Profile = Profile;
                IsBusy = false;

                await _messageService.NotifyAsync("Atualizado", "Informações do participante alterada.");
                _navigationService.ToMain();
            }
            catch(Exception)
            {
                IsBusy = false;
                await _messageService.NotifyAsync("", "Houve uma falha na alteração das informações. Por favor, tente novamente.");
            }
        }

        private void CancelEdit()
        {
            _navigationService.ChangeDetailPage(new Views.PerfilPage());
        }

        private async void ChooseMethodTakeImage()
        {
            string[] methods = { "Câmera", "Galeria" };

            var result = await _messageService.DisplayActionSheet("Foto do perfil", methods);

            // Only the exact strings in methods match. Dismissing the sheet or any other result
            // falls through and does nothing.
            switch (result)
            {
                case "Câmera":
                    OpenCamera();
                    break;
                case "Galeria":
                    OpenLibrary();
                    break;
            }
        }

        private async void OpenCamera()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsTakePhotoSupported || !CrossMedia.Current.IsCameraAvailable)
            {
                await _messageService.NotifyAsync("Ops", "Não conseguimos acesso a câmera do dispositivo.");
                return;
            }

            // The photo is stored under a "EVTANEX" directory and is also saved to the device
            // album.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = true,
                Directory = "EVTANEX"
            });

            ChangeImageInProfile(file);
        }

        private async void OpenLibrary()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await _messageService.NotifyAsync("Ops", "Não foi possível abrir a galeria de fotos");
                return;
            }

            var file = await CrossMedia.Current.PickPhotoAsync();
            ChangeImageInProfile(file);
        }

        /// <summary>
        /// A null file means nothing was taken or picked, and the profile stays unchanged. A new
        /// Participante is built instead of setting ImageBase64 on the current one. SetProperty
        /// then sees a different reference and raises PropertyChanged for Profile. Every field is
        /// copied, so nothing is lost once the profile is saved and becomes App.Profile.
        /// </summary>
        private void ChangeImageInProfile(MediaFile file)
        {
            if (file == null) return;
            var imageBase64 = ConvertImage.ImageToBase64(file.GetStream());

            Profile = new Models.Participante
            {
                Cargo = Profile.Cargo,
                Email = Profile.Email,
                Empresa = Profile.Empresa,
                Id = Profile.Id,
                ImageBase64 = imageBase64,
                Nome = Profile.Nome,
                Site = Profile.Site,
                Telefone = Profile.Telefone,
                Username = Profile.Username,
                MiniCurriculo = Profile.MiniCurriculo
            };
        }
    }
}
