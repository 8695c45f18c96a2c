/// <summary>
/// Holds every server address as a static string. Most are the Server base plus a fixed path, while
/// the mini-game and share-page addresses are absolute. Static readonly initializers run in
/// declaration order, so Server must stay declared above the fields that concatenate it, or they
/// would be built from an empty base. Mall, MiniGame and ZiKuBoFangLiang are composite format
/// templates whose numbered placeholders PostDataHelper fills with string.Format, so changing
/// placeholder order means changing those calls too. The API paths are passed to
/// HttpHelper.SendRequest as the target, as AboutUsView does with SystemSetUpInfo, and the four
/// TouXiang fields point at image files on the same server.
/// </summary>
public class UrlHelper
{
    public static readonly string Server = "https://api.courses.example";

    public static readonly string Register = Server + "/Api/v1/LoginAndRegist/Register";

    public static readonly string Login = Server + "/Api/v1/LoginAndRegist/Login";

    public static readonly string LoginFastNew = Server + "/Api/v1/LoginAndRegist/LoginFastNew";

    public static readonly string BindMobile = Server + "/Api/v1/LoginAndRegist/BindMobile";

    public static readonly string Getyzm = Server + "/Api/v1/LoginAndRegist/Getyzm";

    public static readonly string FindPwd = Server + "/Api/v1/LoginAndRegist/FindPwd";

    public static readonly string ResetNewPwd = Server + "/Api/v1/LoginAndRegist/ResetNewPwd";

    //业务接口
    public static readonly string UserInfoEdit = Server + "/Api/v1/User/UserInfoEdit";

    public static readonly string KeChengList = Server + "/Api/v1/KeCheng/KeChengList";

    public static readonly string BannerList = Server + "/Api/v1/Banner/BannerList";

    public static readonly string ZiKuList = Server + "/Api/v1/ZiKu/ZiKuList";

    public static readonly string ZiKuInfo = Server + "/Api/v1/ZiKu/ZiKuInfo";

    //订单支付接口
    public static readonly string OrderPay = Server + "/Api/v1/Order/OrderPay";

    public static readonly string MiniGame = "http://www.games.example/H5Game/Lang26/?courseid={0}&userid={1}&yuyan={2}";

    public static readonly string Mall = Server + "/HTML/index.html?yuyan={0}&userid={1}&randomValue={2}";

    public static readonly string SystemSetUpInfo = Server + "/Api/v1/SystemSetUps/SystemSetUpInfo";

    public static readonly string MessageList = Server + "/Api/v1/User/MessageList";

    public static readonly string OrderMessageList = Server + "/Api/v1/User/OrderMessageList";

    public static readonly string MessageDetail = Server + "/Api/v1/User/MessageDetail";

    public static readonly string OrderPlanPay = Server + "/Api/v1/Order/OrderPlanPay";

    public static readonly string UpdateHeadImg = Server + "/Api/v1/User/UpdateHeadImg";

    public static readonly string TouXiang_01 = Server + "/img/touxiang_01.png";

    public static readonly string TouXiang_02 = Server + "/img/touxiang_02.png";

    public static readonly string TouXiang_03 = Server + "/img/touxiang_03.png";

    public static readonly string TouXiang_04 = Server + "/img/touxiang_04.png";

    public static readonly string GetPumpkin = Server + "/Api/v1/Game/GetPumpkin";

    public static readonly string OfficialPhone = Server + "/Api/v1/User/OfficialPhone";

    public static readonly string WXShareWebPage = "http://app.courses.example/app/index.html";

    public static readonly string ZiKuBoFangLiang = Server + "/api/v1/ZiKu/ZiKuBoFangLiang?id={0}";
}
