/*
 * Fills one order row from an OrderDetailConfig: channel label, request time, amount and a
 * coloured status.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderDetailItem : MonoBehaviour
{
    public Text name;
    public Text sendTime;//申请时间
    public Text paymentTime;//到账时间
    public Text cashVal;
    public Text status;

    void Start()
    {

    }

    public void RefreshUI(OrderDetailConfig data)
    {
        if (data.pay_type == 1)
        {
            name.text = "<b>救救红包微信提现</b>";
        }
        else
        {
            name.text = "<b>其他</b>";
        }

        sendTime.text = "申请时间:" + Utils.ConvertLongToDateTime(data.time).ToString("yyyy-MM-dd HH:mm:ss");
        // The amount is converted to float and shown with two decimals, so 12.5 reads 12.50.
        cashVal.text = System.Convert.ToSingle(data.amount).ToString("F2") + "元";
        // Statuses 1 to 3 count as pending. Status 11 is success and is the only case that shows
        // the payment time, and 12 is failure. Any other status leaves the status text and the
        // payment time as they were.
        if (data.status==1||data.status == 2 || data.status == 3)
        {
            status.text = "<b>申请中</b>";
            paymentTime.gameObject.SetActive(false);
        }
        else if (data.status == 11)
        {
            status.text = "<b><color=green>提现成功</color></b>";
            paymentTime.gameObject.SetActive(true);
            paymentTime.text = "到账时间:" + Utils.ConvertLongToDateTime(data.payment_time).ToString("yyyy-MM-dd HH:mm:ss");
        }
        else if (data.status == 12)
        {
            status.text = "<b><color=red>提现失败</color></b>";
            paymentTime.gameObject.SetActive(false);
        }

    }


}
