"""Stand-in for Vimeo: the REST API (vimeo.com/api/rest/v2: videos.getInfo, videos.search) that the
Vimeo.API replacement asks, player.vimeo.com's config of a video, and the media file it names."""
from server import site, catalogue, json_reply, media, matching, by_id

VIDEOS = catalogue('vimeo')
VIDEOS += [
    {'id': '20110101', 'title': 'Mountain Lake Timelapse', 'description': 'Clouds pass over a lake.'},
    {'id': '20110102', 'title': 'City Lights Timelapse', 'description': 'A city from dusk to night.'},
    {'id': '20110103', 'title': 'Ocean Waves at Dawn', 'description': 'Slow waves on a beach.'},
]


def video(vid):
    return by_id(VIDEOS, vid)


def api_video(v):
    return {'id': v['id'], 'title': v['title'], 'description': v['description'],
            'urls': {'url': [{'type': 'video', '_content': 'https://vimeo.com/' + v['id']}]}}


@site('vimeo.com', 'www.vimeo.com')
def api(req):
    if req.path != '/api/rest/v2':
        return None
    method = req.query.get('method')
    if method == 'vimeo.videos.getInfo' and video(req.query.get('video_id')):
        return json_reply({'stat': 'ok', 'video': [api_video(video(req.query['video_id']))]})
    if method == 'vimeo.videos.search':
        found = matching(VIDEOS, req.query.get('query'))
        page, per = int(req.query.get('page') or 1), int(req.query.get('per_page') or 50)
        return json_reply({'stat': 'ok', 'videos': {'page': page, 'perpage': per, 'total': len(found),
                                                    'video': [api_video(v) for v in found[(page - 1) * per:page * per]]}})
    return json_reply({'stat': 'fail'})


@site('player.vimeo.com')
def player(req):
    parts = req.path.strip('/').split('/')
    if len(parts) == 3 and parts[0] == 'video' and parts[2] == 'config' and video(parts[1]):
        url = 'http://player.vimeo.com/media/%s.mp4' % parts[1]
        return json_reply({'request': {'files': {'h264': {'sd': {'url': url}}}}})
    if len(parts) == 2 and parts[0] == 'media' and video(parts[1][:-4]):
        return media('vimeo-' + parts[1][:-4], 'mp4')
