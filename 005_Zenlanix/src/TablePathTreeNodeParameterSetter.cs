// TablePathTreeController keeps one in a field and calls nothing on it yet, so it holds nothing.
public class TablePathTreeNodeParameterSetter
{
}
