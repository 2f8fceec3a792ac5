/*
 * Stand-in for the SSCNET board's API DLL, mc2xxstd.dll, which can't be had here.
 * Built with gcc into a shared library named mc2xxstd.dll (see stubs/run). There is no board:
 * it keeps one board's state in memory and computes every answer from that state. It exports
 * only the functions that src/mc2xxstd/SscApi.cs binds, and two for tests only.
 * Every function returns 0 on success; on failure it returns -1 and sets the last error.
 */
#include <stdint.h>
#include <string.h>
#include <time.h>

#define AXES     32
#define POINTS   64
#define PRMS     0x10000

#define E_BOARD    0x0101   /* board other than 0 */
#define E_CLOSED   0x0102   /* board not open */
#define E_OPEN     0x0103   /* board already open */
#define E_CHANNEL  0x0104   /* channel other than 1 */
#define E_AXIS     0x0105   /* axis out of range */
#define E_ARGUMENT 0x0106   /* other argument out of range */
#define E_INT      0x0107   /* interrupts not started */

typedef struct {
    int32_t  position;
    uint32_t speed;
    uint16_t actime;
    uint16_t dctime;
    uint16_t dwell;
    uint16_t subcmd;
    uint16_t s_curve;
} PNT_DATA_EX;

static int32_t last_error;
static int is_open, int_started, int_enabled;
static int16_t status_code;
static int16_t prm[AXES + 1][PRMS];
static PNT_DATA_EX points[AXES + 1][POINTS];
static int32_t pos[AXES + 1];
static double jog_speed[AXES + 1], jog_since[AXES + 1];   /* jog_speed 0: not jogging */
static uint8_t status_bits[AXES + 1][0x100];   /* status signals 0x0300-0x03FF */
static int16_t inputs[AXES + 1] = { [0 ... AXES] = -1 };   /* all input bits on */
static uint16_t alarm_catg[AXES + 1][3], alarm_code[AXES + 1][3];   /* kind 0 system, 1 servo, 2 operation */

static int32_t fail(int32_t code)
{
    last_error = code;
    return -1;
}

static int32_t board(int32_t board_id)
{
    if (board_id != 0) return fail(E_BOARD);
    if (!is_open) return fail(E_CLOSED);
    return 0;
}

static int32_t chan(int32_t board_id, int32_t channel)
{
    if (board(board_id)) return -1;
    if (channel != 1) return fail(E_CHANNEL);
    return 0;
}

/* min_axis is 0 where the call allows the system, 1 elsewhere */
static int32_t axis(int32_t board_id, int32_t channel, int32_t axnum, int32_t min_axis)
{
    if (chan(board_id, channel)) return -1;
    if (axnum < min_axis || axnum > AXES) return fail(E_AXIS);
    return 0;
}

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

/* a jog moves the position by its speed (units per second) for as long as it runs */
static int32_t position(int32_t ax)
{
    if (jog_speed[ax] == 0) return pos[ax];
    return pos[ax] + (int32_t)(jog_speed[ax] * (now() - jog_since[ax]));
}

static void stop(int32_t ax)
{
    pos[ax] = position(ax);
    jog_speed[ax] = 0;
}

static void move_to(int32_t ax, int32_t target)
{
    stop(ax);
    pos[ax] = target;
}

int32_t sscOpen(int32_t board_id)
{
    if (board_id != 0) return fail(E_BOARD);
    if (is_open) return fail(E_OPEN);
    is_open = 1;
    status_code = 1;
    return 0;
}

int32_t sscClose(int32_t board_id)
{
    if (board(board_id)) return -1;
    is_open = int_started = int_enabled = 0;
    status_code = 0;
    return 0;
}

int32_t sscReboot(int32_t board_id, int32_t channel, int32_t timeout)
{
    if (chan(board_id, channel)) return -1;
    for (int ax = 0; ax <= AXES; ax++) stop(ax);
    status_code = 1;
    return 0;
}

int32_t sscGetSystemStatusCode(int32_t board_id, int32_t channel, int16_t *status)
{
    if (chan(board_id, channel)) return -1;
    *status = status_code;
    return 0;
}

int32_t sscLoadAllParameterFromFlashROM(int32_t board_id, int32_t channel, int32_t timeout)
{
    if (chan(board_id, channel)) return -1;
    memset(prm, 0, sizeof prm);
    return 0;
}

int32_t sscSystemStart(int32_t board_id, int32_t channel, int32_t timeout)
{
    if (chan(board_id, channel)) return -1;
    status_code = 10;
    return 0;
}

int32_t sscGetLastError(void)
{
    return last_error;
}

int32_t sscIntStart(int32_t board_id, int16_t priority)
{
    if (board(board_id)) return -1;
    int_started = 1;
    return 0;
}

int32_t sscIntEnable(int32_t board_id, int32_t channel)
{
    if (chan(board_id, channel)) return -1;
    if (!int_started) return fail(E_INT);
    int_enabled = 1;
    return 0;
}

int32_t sscIntDisable(int32_t board_id, int32_t channel)
{
    if (chan(board_id, channel)) return -1;
    int_enabled = 0;
    return 0;
}

int32_t sscIntEnd(int32_t board_id)
{
    if (board(board_id)) return -1;
    int_started = int_enabled = 0;
    return 0;
}

int32_t sscChangeParameter(int32_t board_id, int32_t channel, int32_t axnum, int16_t prmnum, int16_t data)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    prm[axnum][(uint16_t)prmnum] = data;
    return 0;
}

int32_t sscCheckParameter(int32_t board_id, int32_t channel, int32_t axnum, int16_t prmnum, int16_t *data)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    *data = prm[axnum][(uint16_t)prmnum];
    return 0;
}

int32_t sscGetCurrentFbPositionFast(int32_t board_id, int32_t channel, int32_t axnum, int32_t *position_out)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    *position_out = position(axnum);
    return 0;
}

int32_t sscGetCurrentCmdPositionFast(int32_t board_id, int32_t channel, int32_t axnum, int32_t *position_out)
{
    return sscGetCurrentFbPositionFast(board_id, channel, axnum, position_out);
}

int32_t sscJogStart(int32_t board_id, int32_t channel, int32_t axnum, int32_t speed, int16_t actime, int16_t dctime, int8_t dir)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    if (dir != 0 && dir != 1) return fail(E_ARGUMENT);
    stop(axnum);
    jog_speed[axnum] = dir == 0 ? speed : -(double)speed;
    jog_since[axnum] = now();
    return 0;
}

int32_t sscJogStop(int32_t board_id, int32_t channel, int32_t axnum)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    stop(axnum);
    return 0;
}

int32_t sscDriveStop(int32_t board_id, int32_t channel, int32_t axnum, int32_t timeout)
{
    return sscJogStop(board_id, channel, axnum);
}

int32_t sscSetPointDataEx(int32_t board_id, int32_t channel, int32_t axnum, int32_t pntnum, const PNT_DATA_EX *data)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    if (pntnum < 0 || pntnum >= POINTS) return fail(E_ARGUMENT);
    points[axnum][pntnum] = *data;
    return 0;
}

/* runs the points from point_s to point_e; the axis ends at the last one's position */
int32_t sscAutoStart(int32_t board_id, int32_t channel, int32_t axnum, int32_t point_s, int32_t point_e)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    if (point_s < 0 || point_e < point_s || point_e >= POINTS) return fail(E_ARGUMENT);
    move_to(axnum, points[axnum][point_e].position);
    return 0;
}

int32_t sscIncStart(int32_t board_id, int32_t channel, int32_t axnum, int32_t amount, int32_t speed, int16_t actime, int16_t dctime)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    move_to(axnum, position(axnum) + amount);
    return 0;
}

int32_t sscHomeReturnStart(int32_t board_id, int32_t channel, int32_t axnum)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    move_to(axnum, 0);
    status_bits[axnum][0x0C] = 1;   /* 0x030C: home return complete */
    return 0;
}

/* fin_type 4: the drive has finished */
int32_t sscGetDriveFinStatus(int32_t board_id, int32_t channel, int32_t axnum, int32_t fin_type, int32_t *fin_status)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    if (fin_type != 4) return fail(E_ARGUMENT);
    *fin_status = jog_speed[axnum] == 0;
    return 0;
}

/* command signal 0x02nn shows as status signal 0x03nn (0x0201 servo on -> 0x0301) */
int32_t sscSetCommandBitSignalEx(int32_t board_id, int32_t channel, int32_t axnum, int16_t signal, int32_t data)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    if ((signal & 0xFF00) != 0x0200 || (data != 0 && data != 1)) return fail(E_ARGUMENT);
    status_bits[axnum][signal & 0xFF] = (uint8_t)data;
    return 0;
}

int32_t sscGetStatusBitSignalEx(int32_t board_id, int32_t channel, int32_t axnum, int16_t signal, int32_t *data)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    if ((signal & 0xFF00) != 0x0300) return fail(E_ARGUMENT);
    *data = status_bits[axnum][signal & 0xFF];
    return 0;
}

int32_t sscGetIoStatusFast(int32_t board_id, int32_t channel, int32_t axnum, int16_t *data)
{
    if (axis(board_id, channel, axnum, 1)) return -1;
    *data = inputs[axnum];
    return 0;
}

int32_t sscGetAlarm(int32_t board_id, int32_t channel, int32_t axnum, int16_t kind, uint16_t *catg, uint16_t *code)
{
    if (axis(board_id, channel, axnum, 0)) return -1;
    if (kind < 0 || kind > 2 || (axnum == 0) != (kind == 0)) return fail(E_ARGUMENT);
    *catg = alarm_catg[axnum][kind];
    *code = alarm_code[axnum][kind];
    return 0;
}

int32_t sscResetAlarm(int32_t board_id, int32_t channel, int32_t axnum, int16_t kind)
{
    if (axis(board_id, channel, axnum, 0)) return -1;
    if (kind < 0 || kind > 2 || (axnum == 0) != (kind == 0)) return fail(E_ARGUMENT);
    alarm_catg[axnum][kind] = alarm_code[axnum][kind] = 0;
    return 0;
}

/* For tests only: raises an alarm of one kind on one axis (axis 0, kind 0: the system). */
int32_t sscTestSetAlarm(int32_t axnum, int16_t kind, uint16_t catg, uint16_t code)
{
    if (axnum < 0 || axnum > AXES || kind < 0 || kind > 2) return fail(E_ARGUMENT);
    alarm_catg[axnum][kind] = catg;
    alarm_code[axnum][kind] = code;
    return 0;
}

/* For tests only: sets the input bits of one axis, as sscGetIoStatusFast reads them. */
int32_t sscTestSetInputs(int32_t axnum, int16_t bits)
{
    if (axnum < 1 || axnum > AXES) return fail(E_ARGUMENT);
    inputs[axnum] = bits;
    return 0;
}
