/// <summary>
/// Implementers clear their cached chat data through ClearChatCache when asked.
/// </summary>
public interface IChatListHolder
{
		void ClearChatCache();
}
