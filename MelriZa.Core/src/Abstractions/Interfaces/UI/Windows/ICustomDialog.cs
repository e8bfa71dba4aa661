/*
 * A window carrying CustomDialogData that shows itself as a dialog and returns a DialogResponse.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Enums;
using MelriZa.Model.Dtos.UI;

namespace MelriZa.Abstractions.Interfaces.UI.Windows
{
    public interface ICustomDialog : IWindow
    {
        IApp App { get; }

        CustomDialogData Data { get; }

        DialogResponse ShowDialogAndGetResponse();
    }
}
