/*
 * One registration field: the reflected property it fills, its current text, a validity flag, and
 * a way to seed its starting text.
 */
using System.Reflection;

namespace Client.LoginPanel.RegistrationUnit
{
    /// <summary>
    /// 一个用户信息登记项：对应 UserSakaiInfoModel 的一个属性
    /// </summary>
    public interface IRegistrationUnitBase
    {
        PropertyInfo Property { get; }
        string Value { get; }
        bool IsValid { get; }
        void SetInitialValue(string value);
    }
}
