// Stand-in for the Dravilix scheduler program, another program of the product that is not in this
// project: it takes PelmeDor's request (the scheduler settings and theme records) and answers 1 when
// it got both, else 0. It keeps no schedule of its own.
public static unsafe class SchedulerProgram
{
    public static int Open(void* settings, void* theme) => settings != null && theme != null ? 1 : 0;
}
