// Stand-ins for the Android binding types that the generated Google Play services wrappers in src/Com
// name (Status, PendingResult<R>, GoogleApiClient, Stats_LoadPlayerStatsResultObject): declarations
// only, so that those files compile; nothing calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
