/*
 * Enumerates the kinds of level block, starting at Normal = 0 and covering regions, zip-line
 * parts, spawners, triggers and backgrounds.
 */
namespace block
{
    public enum BlockTypes
    {
        Normal = 0,
        WallJumpable,
        Water,
        MagneticFieldRegion,
        FansRegion,
        ZipLinePoint,
        ZipLineContainer,
        ZipLinePiece,
        StarSpawner,
        FloorEndTrigger,
        EndGenerator,
        StopCameraRegion,
        Background1,
        Background2,
        BackgroundContainer
    }
}
