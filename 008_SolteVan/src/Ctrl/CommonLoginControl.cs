/*
 * Contract for a login control: five events, one each for switching login, closing, minimizing,
 * the existing-user click and a transfer, plus five read-only flags with matching names.
 */
using System;
using System.Windows;

namespace SolteVan.Ctrl
{
    public interface CommonLoginControl
    {
        event RoutedEventHandler SwitchLoginHandler;
        event RoutedEventHandler CloseWindow;
        event RoutedEventHandler ExistUserClick;
        event RoutedEventHandler MinWindow;
        event EventHandler<EventArgs> OnTranferEvent;

        bool IsRegistSwitchLogin { get; }
        bool IsRegistCloseWindow { get; }
        bool IsRegistMinWindow { get; }
        bool IsRegistUserClick { get; }
        bool IsTranferWindow { get; }
    }
}
