/*
 * A list of HornList entries, which themselves carry no fields.
 */
using System.Collections.Generic;

// 跑马灯
public class HornConfig
{
    public List<HornList> hornLists;
}
