/// <summary>
/// Declares a plain class with no fields or methods, so it holds no data.
/// </summary>
public class StoreKitProduct
{
}
