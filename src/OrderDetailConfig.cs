/// <summary>
/// One order: pay type, status, amount and two integer time fields.
/// </summary>
public class OrderDetailConfig
{
    public int pay_type;
    public int time;
    public double amount;
    public int status;
    public int payment_time;
}
