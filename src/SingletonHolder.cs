internal sealed class SingletonHolder : LocalizedStringTable<SingletonHolder>
{
}
