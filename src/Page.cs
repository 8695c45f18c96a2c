/// <summary>
/// Paging values for list requests; page number and page size both default to 1.
/// </summary>
public class Page
{
    public int PageIndex; // 第几页
    public int PageSize;  // 每页条数

    public Page(int index=1,int size=1)
    {
        PageIndex = index;
        PageSize = size;
    }
}
