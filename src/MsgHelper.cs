using UnityEngine;

/// <summary>
/// Codes are strings and are compared with the Message field of responses, so they must match the
/// server text exactly.
/// </summary>
public class MsgHelper
{
    /// <summary>
    /// 1001 成功
    /// </summary>
    public static readonly string Success = "1001";

    /// <summary>
    /// 1002 用户名或密码错误
    /// </summary>
    public static readonly string UserNameOrPwdError = "1002";

    /// <summary>
    /// 1003 参数错误
    /// </summary>
    public static readonly string ParaError = "1003";

    /// <summary>
    /// 1004 未查询到该用户
    /// </summary>
    public static readonly string NotFoundUser = "1004";

    /// <summary>
    /// 1006 重复注册
    /// </summary>
    public static readonly string ChongFuZhuCe = "1006";

    /// <summary>
    /// 1011 该手机号未注册
    /// </summary>
    public static readonly string GaiShouJiHaoWeiZhuCe = "1011";

    /// <summary>
    /// 1013 短信超过上限
    /// </summary>
    public static readonly string DuanXinChaoGuoShangXian = "1013";

    /// <summary>
    /// 1015 验证码为空
    /// </summary>
    public static readonly string VeriCodeIsEmpty = "1015";

    /// <summary>
    /// 1016 验证码超时
    /// </summary>
    public static readonly string VeriCodeTimeout = "1016";

    /// <summary>
    /// 1017 验证码错误
    /// </summary>
    public static readonly string VeriCodeError = "1017";

    /// <summary>
    /// 1029 用户未注册
    /// </summary>
    public static readonly string UserNotRegister = "1029";

}
