/// <summary>
/// One config row: its id, its conf_key and a string conf_value.
/// </summary>
public class ConfRespConfig
{
    public int id;
    public string conf_key;
    public string conf_value;
}
