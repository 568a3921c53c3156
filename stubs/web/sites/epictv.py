"""Stand-in for EpicTV (www.epictv.com): video pages (og:title, a description meta tag and the
player's "file" list: default, 1080p, 720p) and the media. Other modules (GrindTV) add videos to
catalogue('epictv'), with a 'path' where their page is not videos/ID; pages are found in it at
request time."""
from html import escape
from server import site, catalogue, reply, media

VIDEOS = catalogue('epictv')
VIDEOS += [
    {'id': 'surf-big-wave', 'title': 'Surf the Big Wave', 'description': 'Big waves at Nazare.'},
    {'id': 'ski-powder-day', 'title': 'Ski Powder Day', 'description': 'Fresh snow in Chamonix.'},
]


def find(path):
    return next((v for v in VIDEOS if path.strip('/') == v.get('path', 'videos/' + v['id']).strip('/')), None)


@site('epictv.com', 'www.epictv.com')
def epictv(req):
    if req.path.startswith('/media/'):
        return media('epictv-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    v = find(req.path)
    if v:
        files = ','.join('{"file":"http:\\/\\/www.epictv.com\\/media\\/%s.mp4"}' % (v['id'] + s)
                         for s in ('', '-1080p', '-720p'))
        return reply('<html><head><meta property="og:title" content="%s"><meta name="description" content="%s">'
                     '</head><body><script>jwplayer("p").setup({"playlist":[%s]});</script></body></html>'
                     % (escape(v['title']), escape(v['description']), files))
