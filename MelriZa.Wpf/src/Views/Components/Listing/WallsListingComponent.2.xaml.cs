using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing
{
    /// <summary>
    /// Lógica interna para WallsListingComponent.xaml
    /// </summary>
    public partial class WallsListingComponent : ListingControlBase,
        IWallsListingComponent<ElementItem>
    {
        /// <summary>
        /// Order matters here: OwnerListControl and Data are filled before the service is built,
        /// the service is initialised before InitializeComponent loads the XAML, and DataContext is
        /// set last, once everything it exposes exists.
        /// </summary>
        public WallsListingComponent(
            IApp app,
            IListOwnerView listOwner
            ) : base(app, listOwner)
        {
            // First list control of the owner, or null when the owner is null, has no list
            // controls, or its first control does not list ElementItem. Every shortcut below reads
            // it through ?., so a null value leaves those keys unhandled.
            OwnerListControl = this.ListOwner?.GetListControls()?.FirstOrDefault()
                as IListControl<ElementItem>;

            Data = new WallsListingData();
            // ListOwner must implement IMainListOwnerUserControl<ElementItem>: this cast has no
            // null guard, so a null owner or an owner of another type throws here.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)this.ListOwner).GetData().SourceElements;
            // Only owner data of type EditionData carries an edition; any other data type, or a
            // null result anywhere in the chain, falls back to Edition.None.
            Data.Edition = (((IMainListOwnerUserControl<ElementItem>)ListOwner)?.GetData() as EditionData)?.Edition
                ?? Edition.None;
            // The service is handed this component and is created only after Data is filled, so
            // SetInitialValues on the next step already finds SourceElements and Edition set.
            Service = new WallsListingComponentCoreService<ElementItem>(app, this);

            Service.SetInitialValues();

            // Runs before InitializeComponent, the call that loads the XAML markup.
            SetResources(app);
            InitializeComponent();
            // XAML bindings resolve against this component's own members, such as Data and
            // Service.
            this.DataContext = this;
        }

        #region Interfaces
        // INTERFAcES 

        /// <summary>
        /// Gets the data associated with this instance.
        /// </summary>
        /// <returns></returns>
        public override IListingData GetData()
        {
            return Data;
        }
        public override IListingComponentCoreService GetService()
        {
            return Service;
        }
        public void OnListUpdate()
        {
        }

        #endregion

        #region Events Handlers
        // EVENTS HANDLERS

        /// <summary>
        /// Evento de pressionar das teclas.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        public override void Control_PreviewKeyDown(
            object sender,
            KeyEventArgs e
            )
        {
            // Listar paredes.
            if (OwnerListControl?.TreeList?.Level == ListLevel.LevelOne)
            {
                // Modo de filtragem.
                if ((e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control)
                    || (e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control))
                {
                    // Ctrl+1 works from the number row or the keypad. These three shortcuts
                    // compare Keyboard.Modifiers for equality, so any extra modifier such as Shift
                    // or Alt cancels them. The Ctrl+Shift shortcuts below test with a mask and
                    // still fire with Alt held. Setting Handled stops later handlers and the
                    // bubbling KeyDown from acting on the key.
                    e.Handled = true;

                    Service?.SetRetrievalMode(RetrievalMode.Filtering);
                }

                // Captar.
                else if ((e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control)
                    || (e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control))
                {
                    e.Handled = true;

                    Service?.SetRetrievalMode(RetrievalMode.Picking);
                }

                // Filtros.
                else if ((e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control)
                    || (e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control))
                {
                    e.Handled = true;

                    // Opens the filter view in place rather than as a top-most window. Unlike the
                    // add and remove shortcuts, it does not need any item to be checked.
                    App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(destination: MelriZa.Enums.Direction.InPlace, topMost: false);
                }

                // Sobrescrever.
                if ((e.Key == Key.Q
                        && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                            == (ModifierKeys.Control | ModifierKeys.Shift))
                    )
                {
                    // Tratativa da tecla.
                    e.Handled = true;

                    // Execução da tarefa.
                    Service?.RetrieveWalls();
                }

                // Adicionar Paredes a Lista.
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && (e.Key == Key.A
                        && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                            == (ModifierKeys.Control | ModifierKeys.Shift))
                    )
                {
                    // Tratativa da tecla.
                    e.Handled = true;

                    // Execução da tarefa.
                    Service?.RetrieveWalls(ListInteraction.Addition);
                }

                // Remover paredes na lista.
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && (e.Key == Key.Z
                        && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                            == (ModifierKeys.Control | ModifierKeys.Shift))
                    )
                {
                    // Tratativa da tecla.
                    e.Handled = true;

                    // Execução da tarefa.
                    Service?.RetrieveWalls(ListInteraction.Removal);
                }
            }

            // Listar elementos interferentes.
            else if (OwnerListControl?.TreeList?.Level == ListLevel.LevelTwo)
            {
                // Listar paredes.
                if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && (e.Key == Key.A
                        && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                            == (ModifierKeys.Control | ModifierKeys.Shift))
                    )
                {
                    // Tratativa da tecla.
                    e.Handled = true;

                    // Execução da tarefa.
                    // Requisição.
                    Service?.MakeRequest(() =>
                    {
                        // At level two, addition goes through MakeRequest, while removal below is
                        // called directly. Inside the lambda, Service is read without ?. because
                        // the lambda is only created when Service was not null.
                        Service.RetrieveWallsInLevelTwo(ListInteraction.Addition);
                    });
                }

                // Remover paredes na lista.
                if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && (e.Key == Key.Z
                        && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                            == (ModifierKeys.Control | ModifierKeys.Shift))
                    )
                {
                    // Tratativa da tecla.
                    e.Handled = true;

                    // Execução da tarefa.
                    Service?.RetrieveWallsInLevelTwo(ListInteraction.Removal);
                }

                // Remover elemento interferente da lista.
                if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && (e.Key == Key.C
                        && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                            == (ModifierKeys.Control | ModifierKeys.Shift))
                    )
                {
                    // Tratativa da tecla.
                    e.Handled = true;

                    // Execução da tarefa.
                    Service?.RemoveWallsFromDividingElements();
                }
            }

            // Runs on every list level, after the level-specific shortcuts. X is bound by none of
            // them, so at most one branch handles a given key. It still needs a non-null
            // OwnerListControl with at least one checked item.
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                && (e.Key == Key.X
                    && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                        == (ModifierKeys.Control | ModifierKeys.Shift))
                )
            {
                e.Handled = true;

                // Same call as ClearListButton_Click: the first list control goes back to level
                // one, with true as the second argument.
                this.ListOwner
                    ?.GetListControls()
                    ?.FirstOrDefault()
                    ?.GetService()
                    ?.ChangeListLevel(ListLevel.LevelOne, true);
            }
        }

        /// <summary>
        /// Evento CheckChanged do IncludeLinkedModelsButton.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        // Incluir Modelos no Contexto.
        private void IncludeLinkedModelsButton_CheckChanged(
            object sender,
            RoutedEventArgs e
            )
        {
            // Chamando Método para aplicar mudanças no contexto do Documento.
            Service?.SetCollections(false, true);
        }

        /// <summary>
        /// Habilita a interação por filtragem dos componentes de listagem do item representado
        /// pela instância dessa classe.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void RetrievalModeFilteringMenuItem_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução do método do serviço responsável por mudar o modo de extração de
            // informações para esse elemento.
            Service?.SetRetrievalMode(RetrievalMode.Filtering);
        }

        /// <summary>
        /// Habilita a interação por seleção dos componentes de listagem do item representado
        /// pela instância dessa classe.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void RetrievalModePickingMenuItem_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução do método do serviço responsável por mudar o modo de extração de
            // informações para esse elemento.
            Service?.SetRetrievalMode(RetrievalMode.Picking);
        }

        /// <summary>
        /// Evento de mudança de modo de extração dos elemento que dividem o ambiente representado no
        /// nível "Ambiente".
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void DividingCategoryModeCeilingsMenuItem_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução do método do serviço responsável por mudar o modo de extração de
            // informações para esse elemento.
            Service?.SetDividingCategoryMode(DividingCategoryMode.Ceilings);
        }

        /// <summary>
        /// Evento de mudança de modo de extração dos elemento que dividem o ambiente representado no
        /// nível "Ambiente".
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void DividingCategoryModeFloorsMenuItem_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução do método do serviço responsável por mudar o modo de extração de
            // informações para esse elemento.
            Service?.SetDividingCategoryMode(DividingCategoryMode.Floors);
        }

        /// <summary>
        /// Evento de mudança de modo de extração dos elemento que dividem o ambiente representado no
        /// nível "Ambiente".
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void DividingCategoryModeRoofsMenuItem_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução do método do serviço responsável por mudar o modo de extração de
            // informações para esse elemento.
            Service?.SetDividingCategoryMode(DividingCategoryMode.Roofs);
        }

        /// <summary>
        /// Método manipulador de eventos do <see cref="OverrideListButton"/>.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void OverrideListButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução da tarefa.
            Service?.RetrieveWalls();
        }

        /// <summary>
        /// Método manipulador de eventos do <see cref="AddToListButton"/>.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void AddToListButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução da tarefa.
            Service?.RetrieveWalls(ListInteraction.Addition);
        }

        /// <summary>
        /// Evento manipulador do <see cref="RemoveFromListButton"/>.
        /// <para>Dá início ao processo de remoção de uma parede do escopo dessa instância.</para>
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void RemoveFromListButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução da tarefa.
            Service?.RetrieveWalls(ListInteraction.Removal);
        }

        /// <summary>
        /// Evento manipulador do <see cref="LevelTwoAddToListButton"/>.
        /// <para>Dá início ao processo de adição de elementos interferentes ao escopo dessa instância.</para>
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void LevelTwoAddToListButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Requisição.
            Service?.MakeRequest(() =>
            {
                // Takes the same MakeRequest path as Ctrl+Shift+A at level two. The level-two
                // removal button, by contrast, calls the service directly.
                Service.RetrieveWallsInLevelTwo(ListInteraction.Addition);
            });
        }

        /// <summary>
        /// Evento manipulador do <see cref="ILevelTwoRemoveFromListButton"/>.
        /// <para>Dá início ao processo de remoção de elementos interferentes do escopo dessa instância.</para>
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void LevelTwoRemoveFromListButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução da tarefa.
            Service?.RetrieveWallsInLevelTwo(ListInteraction.Removal);
        }

        /// <summary>
        /// Evento manipulador do <see cref="InteractingWallsRemoveFromListByPickingButton"/>.
        /// <para>Dá início ao processo de remoção de elementos que dividem o
        /// ambiente escopo dessa instância.</para>
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void InteractingWallsRemoveFromListByPickingButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução da tarefa.
            Service?.RemoveWallsFromDividingElements();
        }

        /// <summary>
        /// Método manipulador de eventos do <see cref="ClearListButton"/>.
        /// </summary>
        /// <param name="sender">Certo.</param>
        /// <param name="e">Especificação do evento.</param>
        private void ClearListButton_Click(
            object sender,
            RoutedEventArgs e
            )
        {
            // Execução da tarefa.
            // Recuperando a listagem do nível anterior.
            this.ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()
            // Chamando método para "Renovar" a listagem.
                ?.ChangeListLevel(ListLevel.LevelOne, true);
        }

        #endregion
    }
}
