/*
 * Wraps a cTrader account for data binding, exposing the account itself and its login ID, and lets
 * derived classes raise change notifications.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MetatraderApi.Model;

namespace WellaVo.ViewModel.ItemViewModel;

public class CTraderAccountItemViewModel : INotifyPropertyChanged
{
    private readonly CTraderAccount _account;

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        // Copying the delegate first keeps a concurrent unsubscribe from nulling it between the
        // check and the call.
        var handler = PropertyChanged;
        if (handler == null)
            return;

        handler(this, new PropertyChangedEventArgs(propertyName));
    }

    public CTraderAccount Account => _account;
    public long AccoungNumber => _account.LoginID;

    public CTraderAccountItemViewModel(CTraderAccount account)
    {
        _account = account;
    }
}
