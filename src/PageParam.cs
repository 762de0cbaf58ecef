/// <summary>
/// Value handed to a page when it opens: an arbitrary parameter, the command for going back, and
/// optionally the PageParam to restore on the way back, which forms a chain. default(PageParam) is
/// empty because _isNoEmpty starts false, and only the constructors set it.
/// </summary>
public struct PageParam
{
    private object _param;
    private string _backPageCommand;
    /// <summary>
    /// A struct cannot contain a field of its own type, so the previous PageParam is held through
    /// the Reference class.
    /// </summary>
    private Reference _backPageParamReference;
    private bool _isNoEmpty;

    public PageParam(object param, string backPageCommand)
    {
        _param = param;
        _backPageCommand = backPageCommand;
        _backPageParamReference = null;
        _isNoEmpty = true;
    }

    public PageParam(object param, string backPageCommand, PageParam backParam)
    {
        _param = param;
        _backPageCommand = backPageCommand;

        // An empty back parameter is not stored, so backPageParam later returns default, which is
        // also empty.
        if (backParam.isEmpty)
            _backPageParamReference = null;
        else
            _backPageParamReference = new Reference(backParam);

        _isNoEmpty = true;
    }

    public object param
    {
        get { return _param; }
    }

    public string backPageCommand
    {
        get { return _backPageCommand; }
    }

    public PageParam backPageParam
    {
        get { return _backPageParamReference == null ? default(PageParam) : _backPageParamReference.param; }
    }

    public bool isEmpty
    {
        get { return !_isNoEmpty; }
    }

    /// <summary>
    /// Only clears the flag; the other fields stay. Because this is a struct, calling it on a copy
    /// leaves the original non-empty.
    /// </summary>
    public void Empty()
    {
        _isNoEmpty = false;
    }

    public override string ToString()
    {
        if (_isNoEmpty)
            return base.ToString() + "(" + _param + ", \"" + _backPageCommand + "\")";

        return base.ToString() + "(Empty)";
    }

    // struct 안에 자기 자신을 담기 위한 참조 클래스
    private class Reference
    {
        private PageParam _param;

        public Reference(PageParam param)
        {
            _param = param;
        }

        public PageParam param
        {
            get { return _param; }
        }
    }
}
