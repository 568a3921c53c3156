"""Stand-in for Dailymotion: api.dailymotion.com's video lists (a search, a playlist), the video
pages with their player config ("sequence="), the embed pages with their streams ("var info = ")
and the media file they name."""
import json, re, urllib.parse
from server import site, catalogue, reply, json_reply, media, matching, by_id

VIDEOS = catalogue('dailymotion')
VIDEOS += [
    {'id': 'x1kayak', 'title': 'Kayak Race Highlights', 'description': 'Kayaks on white water.'},
    {'id': 'x2climb', 'title': 'Rock Climbing Basics', 'description': 'First steps on a wall.'},
    {'id': 'x3surf', 'title': 'Surf Race Highlights', 'description': 'Standing up on a board.'},
    {'id': 'x5turf', 'title': 'Surf & Turf Cookout', 'description': 'Grilling on the beach.'},
]
PLAYLISTS = {'x4sport': ['x1kayak', 'x2climb', 'x3surf']}
STREAMS = ['stream_h264_hd1080_url', 'stream_h264_hd_url', 'stream_h264_hq_url', 'stream_hls_url',
           'stream_h264_url', 'stream_h264_ld_url']


def video(vid):
    return by_id(VIDEOS, vid)


def listing(videos, limit=None):
    return json_reply({'page': 1, 'limit': limit or len(videos), 'has_more': False,
                       'list': [{'id': v['id'], 'title': v['title']} for v in videos[:limit]]})


@site('api.dailymotion.com')
def api(req):
    if req.path == '/videos':
        return listing(matching(VIDEOS, req.query.get('search')), int(req.query.get('limit') or 10))
    m = re.fullmatch(r'/playlist/([^/]+)/videos', req.path)
    if m and m.group(1) in PLAYLISTS:
        return listing([video(i) for i in PLAYLISTS[m.group(1)] if video(i)])


@site('www.dailymotion.com', 'dailymotion.com')
def www(req):
    m = re.fullmatch(r'/(video|embed/video|media)/([^/_.]+)(_[^/]*|\.mp4)?', req.path)
    v = m and video(m.group(2))
    if not v:
        return None
    if m.group(1) == 'media':
        return media('dailymotion-' + v['id'], 'mp4')
    if m.group(1) == 'video':
        config = {'config': {'metadata': {'title': urllib.parse.quote_plus(v['title'])}, 'media_id': v['id']}}
        return reply('<html><head><title>%s</title></head><body><div id="player">'
                     '<object><param name="flashvars" value="sequence=%s"/></object>\'</div></body></html>'
                     % (v['title'], urllib.parse.quote(json.dumps(config), safe='')))
    info = dict.fromkeys(STREAMS)
    info['stream_h264_url'] = 'http://www.dailymotion.com/media/%s.mp4' % v['id']
    return reply('<html><body><script>\nvar info = %s,\n    config = {};\n</script></body></html>' % json.dumps(info))
