/*
 * A user's state: level, hp with its reset time, balance, red envelope counters and held props.
 */
using System.Collections.Generic;

public class UserInfoConfig
{
    public string openid;
    public string headimgurl;
    public int level;
    public int hp;
    //余额，单位元
    public double coin;
    public int reset_hp_time;
    public int red_pocket_time;
    public int time_red_pocket_limit;
    public int achievement_red_pocket_limit;
    /// <summary>
    /// Starts as an empty list when a reply leaves prop out.
    /// </summary>
    public List<PropConfig> prop = new List<PropConfig>();
}
