/// <summary>
/// Declares a plain class with no members, so it stores nothing and defines no operations.
/// </summary>
public class StoreKitTransaction
{
}
