/// <summary>
/// A selectable object whose default Update compares IsSelected with IsGlowing and calls Select or
/// Deselect only when they differ, so a change of selection is applied once.
/// </summary>
public interface ICanBeSelected
{
    bool IsSelected { get; set; }
    bool IsGlowing { get; set; }

    void Select();
    void Deselect();

    //glows when selected, stops when deselected
    void Update()
    {
        if (IsSelected == IsGlowing) { return; }
        if (IsSelected)
        {
            Select();
        }
        else
        {
            Deselect();
        }
        IsGlowing = IsSelected;
    }
}
