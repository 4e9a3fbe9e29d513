using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal interface IAutoPlayable
    {
        bool IsAtsc30();
        string TileName();
        bool IsRecent();
        AutoPlayableType Type();
        HomeVideoSourceData GetSourceData();
        /// <summary>
        /// 튜닝이 필요한 Tile 인지 판단한다.
        /// 예: DTV
        /// </summary>
        bool WantToAutoPlay(Tile tile);
        /// <summary>
        /// 자원 준비 여부를 결정하는 함수, 호출되면 비동기 작업을 준비한다.
        /// 여기서 Tile 을 block 해도 상관없다.
        /// 예: Tune 을 통해 채널 변경
        /// </summary>
        bool PrePlay();
        /// <summary>
        /// 자원을 시작하는 함수, 실제 렌더링이 되도록 한다,
        /// Tizen.TV.Services.View.Component.HomeTile.IHomeTileRenderer.CreateVideoWindow 이 호출된 Thread 에서 비동기로 수행되기 때문에,
        /// 여기서는 최소한의 동작을 수행해야 한다.
        /// </summary>
        bool Play(bool audioOnly);
        /// <summary>
        /// The StopReason lets a tile react differently to focus loss, a thumbnail, a source change
        /// or an auto tune.
        /// </summary>
        bool Stop(StopReason reason);
        bool AutoTune();

        void OnSourceStateChange(HomeVideoSourceState state);

        /// <summary>
        /// Reports where the tile is in its stop, PrePlay and Playing cycle.
        /// </summary>
        AutoPlayableItemState GetPlayState();

        /// <summary>
        /// true : IsFullyVisible.
        /// false : Partially show home tile.
        /// </summary>
        bool IsFullyVisible();
    }
}
