// Part of the game servers' stand-in: the payment server (payment.example:7799). An order is
// registered (/order/register?protocol=JSON) and later reported (/order/notify?order_id=&receipt=):
// a report with the store's receipt marks it paid. No money moves.
using System.Text.Json.Nodes;

public class PayOrder
{
    public string Item { get; set; }
    public bool Paid { get; set; }
}

public class PaymentServer
{
    readonly ServerState state;

    public PaymentServer(ServerState state)
    {
        this.state = state;
    }

    public JsonObject Answer(string path, Dictionary<string, string> query)
    {
        lock (state)
        {
            if (path == "/order/register") return Register(query.GetValueOrDefault("protocol", ""));
            if (path == "/order/notify") return Notify(query.GetValueOrDefault("order_id", ""), query.GetValueOrDefault("receipt", ""));
            return new JsonObject { ["state_code"] = 0, ["message"] = "No such page: " + path };
        }
    }

    JsonObject Register(string protocol)
    {
        JsonNode order;
        try { order = JsonNode.Parse(protocol); }
        catch (System.Text.Json.JsonException) { order = null; }
        if (order == null) return new JsonObject { ["state_code"] = 0, ["message"] = "The order can't be read." };
        double price = order["price"] == null ? 0 : (double)order["price"];
        string item = order["item_id"]?.ToString() ?? "";
        if (price <= 0) return new JsonObject { ["state_code"] = 0, ["message"] = "The price must be above zero." };
        if (item.Length == 0) return new JsonObject { ["state_code"] = 0, ["message"] = "The order names no item." };
        string id = "ORD-" + state.NewId();
        state.Orders[id] = new PayOrder { Item = item };
        state.Save();
        return new JsonObject { ["state_code"] = 1, ["order_id"] = id, ["message"] = "Order registered." };
    }

    JsonObject Notify(string orderId, string receipt)
    {
        if (!state.Orders.TryGetValue(orderId, out PayOrder order)) return new JsonObject { ["stateCode"] = -1, ["message"] = "Unknown order " + orderId };
        if (receipt.Length == 0) return new JsonObject { ["stateCode"] = 0, ["message"] = "The order is not paid." };
        order.Paid = true;
        state.Save();
        return new JsonObject { ["stateCode"] = 1, ["message"] = "Paid." };
    }
}
