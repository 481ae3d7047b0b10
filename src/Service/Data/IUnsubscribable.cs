namespace Service.Data;

/// <summary>
/// Something an owner has subscribed to and can end: data subscriptions and observable
/// subscriptions. The data service keeps them per owner for UnsubscribeAll.
/// </summary>
public interface IUnsubscribable
{
    void Unsubscribe();
}
