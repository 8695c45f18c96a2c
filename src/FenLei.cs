/// <summary>
/// 课程分类（年级），其值是本地 User 表中保存该年级滚动位置的行 ID。
/// </summary>
public enum FenLei
{
    j1 = 13,
    j2 = 14,
    j3 = 15,
    z1 = 16,
    z2 = 17,
    z3 = 18
}
