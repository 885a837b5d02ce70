/// <summary>
/// A menu entry contract whose Load accepts data of any type the caller chooses.
/// </summary>
public interface IMenuItem
{
    void Load<ItemType>(ItemType data);
}
