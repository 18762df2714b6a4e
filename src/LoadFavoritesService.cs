/*
 * Loads the flag list that RemoteFlagList keeps (the player's favourites, each under its flag
 * name): the reply is the count, then the names.
 */
using System.Collections.Generic;
using PlayerIOClient;
using Services.Web.PlayerIO;
using Svelto.ServiceLayer;

internal interface IFavoritesGetCommand : IServiceRequest, IAnswerOnComplete<List<string>>
{
}

internal sealed class LoadFavoritesService : BaseService, IFavoritesGetCommand
{
    public LoadFavoritesService() : base(ServerOperationCode.NEWROBOTSHOP_LOADITEMLIST)
    {
    }

    public IServiceRequest SetAnswer(IServiceAnswer<List<string>> answer)
    {
        _answer = answer;
        return this;
    }

    protected override Message SetupMessage()
    {
        return Message.Create("LoadFavorites");
    }

    protected override void ParseData(Message message)
    {
        List<string> favorites = new List<string>();
        uint index = 0u;
        int count = message.GetInt(index++);
        for (int i = 0; i < count; i++)
        {
            favorites.Add(message.GetString(index++));
        }
        _onSuccessCallback = delegate
        {
            IServiceAnswer<List<string>> answer = _answer as IServiceAnswer<List<string>>;
            if (answer != null && answer.succeed != null)
            {
                answer.succeed(favorites);
            }
        };
    }
}
